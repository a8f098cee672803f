using Welririx.Core;
using Welririx.Core.Business;
using Welririx.CDR;

namespace Welririx.CDR.Use {

    // The rows of a milestone status check, one kind per check type. Each row belongs to its status
    // check (the header) and is kept in one of the header's five collections.

    public interface IProcessStateConditionStatusCheck : IComponent {
        int ProcessStateConditionStatusCheckKey { get; set; }
        IProcessStateStatusCheck ProcessStateStatusCheck { get; }
        IConditionType ConditionType { get; set; }
        /// <summary>The approval status the condition must have (empty: any).</summary>
        IStatusCode ApprovalCode { get; }
    }

    public interface IProcessStateFeeStatusCheck : IComponent {
        int ProcessStateFeeStatusCheckKey { get; set; }
        IProcessStateStatusCheck ProcessStateStatusCheck { get; }
        IFeeType FeeType { get; }
        FeeStatus FeeStatus { get; }
    }

    public interface IProcessStateInspectionStatusCheck : IComponent {
        int ProcessStateInspectionStatusCheckKey { get; set; }
        IProcessStateStatusCheck ProcessStateStatusCheck { get; }
        IInspectionType InspectionType { get; set; }
        IInspectionResult InspectionResult { get; }
    }

    public interface IProcessStateReviewStatusCheck : IComponent {
        int ProcessStateReviewStatusCheckKey { get; set; }
        IProcessStateStatusCheck ProcessStateStatusCheck { get; }
        IReviewType ReviewType { get; set; }
        IReviewResult ReviewResult { get; }
    }

    public interface IProcessStateCaseStatusCheck : IComponent {
        int ProcessStateCaseStatusCheckKey { get; set; }
        /// <summary>The status check the row belongs to (a component, despite its name).</summary>
        IProcessStateStatusCheck ProcessStateStatusCheckKey { get; }
        /// <summary>A code-enforcement case status.</summary>
        string CaseInfoStatus { get; set; }
    }

    public interface IProcessStateConditionStatusCheckCollection : IComponentCollection {
        /// <summary>The condition type key the rows are filtered by.</summary>
        int ConditionType { get; set; }
    }

    public interface IProcessStateFeeStatusCheckCollection : IComponentCollection {
        /// <summary>The fee type key the rows are filtered by.</summary>
        int FeeType { get; set; }
    }

    public interface IProcessStateInspectionStatusCheckCollection : IComponentCollection { }

    public interface IProcessStateReviewStatusCheckCollection : IComponentCollection { }

    public interface IProcessStateCaseStatusCheckCollection : IComponentCollection { }

    /// <summary>A status check row. It cannot be stored without its status check; a code typed into the
    /// grid (CodeReference) is stored as the key of the row it names: found by the code before saving; an
    /// empty code stores none.</summary>
    public abstract class StatusCheckRow : CheckedComponent {
        private readonly string m_codeName;

        /// <param name="keyProperty">the key property</param>
        /// <param name="codeName">the typed code's name in the message ("Approval Code"); null when the row has none</param>
        protected StatusCheckRow(string keyProperty, string codeName) : base(keyProperty) {
            m_codeName = codeName;
        }

        /// <summary>The status check the row belongs to.</summary>
        protected abstract IProcessStateStatusCheck Parent { get; }

        /// <summary>The reference typed into the grid as a code; null when the row has none.</summary>
        protected virtual IComponentCode CodeReference { get { return null; } }

        protected override Result CheckBeforeSave(bool adding) {
            if (Parent.ProcessStateStatusCheckKey <= 1)
                return new Result(1, ResultSeverity.Error, "A status check row needs the status check it belongs to.");
            IComponentCode reference = CodeReference;
            if (reference == null) return Result.Success;
            string code = reference.Code;
            if (code == null || code.Trim().Length == 0) return ((IComponent)reference).Clear();
            Result result = ((IComponent)reference).LoadByID();
            if (result.HasFailed || result.IsNoDataFound)
                return new Result(1, ResultSeverity.Error, "Invalid value for " + m_codeName + " " + code + ".");
            return Result.Success;
        }
    }

    /// <summary>A condition row: the application's conditions of a type (with an approval code, if
    /// given) must be approved.</summary>
    public class ProcessStateConditionStatusCheck : StatusCheckRow, IProcessStateConditionStatusCheck {
        private IProcessStateStatusCheck m_ProcessStateStatusCheck;
        private IConditionType m_ConditionType;
        private IStatusCode m_ApprovalCode;

        public ProcessStateConditionStatusCheck() : base("ProcessStateConditionStatusCheckKey", "Approval Code") { }

        public int ProcessStateConditionStatusCheckKey { get; set; }
        public IProcessStateStatusCheck ProcessStateStatusCheck { get { return Ref(ref m_ProcessStateStatusCheck); } set { m_ProcessStateStatusCheck = value; } }
        public IConditionType ConditionType { get { return Ref(ref m_ConditionType); } set { m_ConditionType = value; } }
        public IStatusCode ApprovalCode { get { return Ref(ref m_ApprovalCode); } set { m_ApprovalCode = value; } }

        protected override IProcessStateStatusCheck Parent { get { return ProcessStateStatusCheck; } }
        protected override IComponentCode CodeReference { get { return ApprovalCode; } }
    }

    /// <summary>A fee row: the application's fees of a fee type must have a fee status.</summary>
    public class ProcessStateFeeStatusCheck : StatusCheckRow, IProcessStateFeeStatusCheck {
        private IProcessStateStatusCheck m_ProcessStateStatusCheck;
        private IFeeType m_FeeType;

        public ProcessStateFeeStatusCheck() : base("ProcessStateFeeStatusCheckKey", null) { }

        public int ProcessStateFeeStatusCheckKey { get; set; }
        public IProcessStateStatusCheck ProcessStateStatusCheck { get { return Ref(ref m_ProcessStateStatusCheck); } set { m_ProcessStateStatusCheck = value; } }
        public IFeeType FeeType { get { return Ref(ref m_FeeType); } set { m_FeeType = value; } }
        public FeeStatus FeeStatus { get; set; }

        protected override IProcessStateStatusCheck Parent { get { return ProcessStateStatusCheck; } }
    }

    /// <summary>An inspection row: the application's inspections of a type must have a result (any
    /// result when none is given).</summary>
    public class ProcessStateInspectionStatusCheck : StatusCheckRow, IProcessStateInspectionStatusCheck {
        private IProcessStateStatusCheck m_ProcessStateStatusCheck;
        private IInspectionType m_InspectionType;
        private IInspectionResult m_InspectionResult;

        public ProcessStateInspectionStatusCheck() : base("ProcessStateInspectionStatusCheckKey", "Inspection Result") { }

        public int ProcessStateInspectionStatusCheckKey { get; set; }
        public IProcessStateStatusCheck ProcessStateStatusCheck { get { return Ref(ref m_ProcessStateStatusCheck); } set { m_ProcessStateStatusCheck = value; } }
        public IInspectionType InspectionType { get { return Ref(ref m_InspectionType); } set { m_InspectionType = value; } }
        public IInspectionResult InspectionResult { get { return Ref(ref m_InspectionResult); } set { m_InspectionResult = value; } }

        protected override IProcessStateStatusCheck Parent { get { return ProcessStateStatusCheck; } }
        protected override IComponentCode CodeReference { get { return InspectionResult; } }
    }

    /// <summary>A review row: the application's reviews of a type must have a result (any result when
    /// none is given).</summary>
    public class ProcessStateReviewStatusCheck : StatusCheckRow, IProcessStateReviewStatusCheck {
        private IProcessStateStatusCheck m_ProcessStateStatusCheck;
        private IReviewType m_ReviewType;
        private IReviewResult m_ReviewResult;

        public ProcessStateReviewStatusCheck() : base("ProcessStateReviewStatusCheckKey", "Review Result") { }

        public int ProcessStateReviewStatusCheckKey { get; set; }
        public IProcessStateStatusCheck ProcessStateStatusCheck { get { return Ref(ref m_ProcessStateStatusCheck); } set { m_ProcessStateStatusCheck = value; } }
        public IReviewType ReviewType { get { return Ref(ref m_ReviewType); } set { m_ReviewType = value; } }
        public IReviewResult ReviewResult { get { return Ref(ref m_ReviewResult); } set { m_ReviewResult = value; } }

        protected override IProcessStateStatusCheck Parent { get { return ProcessStateStatusCheck; } }
        protected override IComponentCode CodeReference { get { return ReviewResult; } }
    }

    /// <summary>An open-case row: the application may have no open code-enforcement case in a status.</summary>
    public class ProcessStateCaseStatusCheck : StatusCheckRow, IProcessStateCaseStatusCheck {
        private IProcessStateStatusCheck m_ProcessStateStatusCheckKey;

        public ProcessStateCaseStatusCheck() : base("ProcessStateCaseStatusCheckKey", null) { }

        public int ProcessStateCaseStatusCheckKey { get; set; }
        public IProcessStateStatusCheck ProcessStateStatusCheckKey { get { return Ref(ref m_ProcessStateStatusCheckKey); } set { m_ProcessStateStatusCheckKey = value; } }
        public string CaseInfoStatus { get; set; }

        protected override IProcessStateStatusCheck Parent { get { return ProcessStateStatusCheckKey; } }
    }

    public class ProcessStateConditionStatusCheckCollection : ComponentCollection<IProcessStateConditionStatusCheck>, IProcessStateConditionStatusCheckCollection {
        public ProcessStateConditionStatusCheckCollection() : base("ProcessStateStatusCheck", "ConditionType") { }

        /// <summary>The status check key the rows are filtered by.</summary>
        public int ProcessStateStatusCheck { get; set; }
        public int ConditionType { get; set; }
    }

    public class ProcessStateFeeStatusCheckCollection : ComponentCollection<IProcessStateFeeStatusCheck>, IProcessStateFeeStatusCheckCollection {
        public ProcessStateFeeStatusCheckCollection() : base("ProcessStateStatusCheck", "FeeType") { }

        public int ProcessStateStatusCheck { get; set; }
        public int FeeType { get; set; }
    }

    public class ProcessStateInspectionStatusCheckCollection : ComponentCollection<IProcessStateInspectionStatusCheck>, IProcessStateInspectionStatusCheckCollection {
        public ProcessStateInspectionStatusCheckCollection() : base("ProcessStateStatusCheck") { }

        public int ProcessStateStatusCheck { get; set; }
    }

    public class ProcessStateReviewStatusCheckCollection : ComponentCollection<IProcessStateReviewStatusCheck>, IProcessStateReviewStatusCheckCollection {
        public ProcessStateReviewStatusCheckCollection() : base("ProcessStateStatusCheck") { }

        public int ProcessStateStatusCheck { get; set; }
    }

    public class ProcessStateCaseStatusCheckCollection : ComponentCollection<IProcessStateCaseStatusCheck>, IProcessStateCaseStatusCheckCollection {
        public ProcessStateCaseStatusCheckCollection() : base("ProcessStateStatusCheckKey") { }

        /// <summary>The status check key the rows are filtered by.</summary>
        public int ProcessStateStatusCheckKey { get; set; }
    }
}
