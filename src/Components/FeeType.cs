using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface IFeeTypeBase : IComponent {
        IApplicationProcessState AddOnProcessState { get; set; }
    }

    /// <summary>A fee type of an application type. Not to be confused with Welririx.CDR.IFeeType, the fee
    /// library type (another module) it is made from: FeeLibraryType.</summary>
    public interface IFeeType : IFeeTypeBase {
        int FeeTypeKey { get; set; }
        /// <summary>The library fee type's code.</summary>
        string FeeCode { get; set; }
        /// <summary>The library fee type's description.</summary>
        string FeeDescription { get; set; }
        /// <summary>The library fee type's class.</summary>
        ApplicationFeeType FeeClass { get; set; }
        FeeTypeUsedFor UsedFor { get; set; }
        DateTime ExpireDate { get; set; }
        decimal Value { get; set; }
        decimal Quantity { get; set; }
        decimal MinimumBalance { get; set; }
        /// <summary>The code of the fee group the fee type is in (empty: none).</summary>
        string FeeGroup { get; set; }
        IApplicationType ApplicationType { get; set; }
        IApplicationProcessState AdditionalDepositMilestone { get; set; }
        IApplicationProcessState PayFeeMilestone { get; set; }
        Welririx.CDR.IFeeType FeeLibraryType { get; set; }
        Welririx.CDR.IFeeType InitialDepositFeeLibraryType { get; set; }
        IEventHandler AddOnConditionFormula { get; set; }
        IEventHandler QuantityFormula { get; set; }
        IEventHandler MinimumBalanceFormula { get; set; }
        IEventHandler ValueFormula { get; set; }
        /// <summary>The inspection types an at-cost fee is charged for.</summary>
        IFeeInspectionTypeLinkCollection InspectionTypes { get; }
        /// <summary>The review types an at-cost fee is charged for.</summary>
        IFeeReviewTypeLinkCollection ReviewTypes { get; }
    }

    public interface IFeeTypeCollectionBase : IComponentCollection {
        /// <summary>The add-on milestone key the items are filtered by (1: application-type level only).</summary>
        int AddOnProcessState { get; set; }
    }

    public interface IFeeTypeCollection : IFeeTypeCollectionBase {
        /// <summary>The application type key the items are filtered by.</summary>
        int ApplicationType { get; set; }
        /// <summary>The fee group code the items are filtered by.</summary>
        string FeeGroup { get; set; }
    }

    /// <summary>
    /// A fee type: a library fee type (FeeLibraryType) charged by an application type, at application-type
    /// level or at a milestone (AddOnProcessState). Natural ID: application type, milestone and library fee
    /// type. With ProcessCollectionsRecursively the inspection and review type links are saved with it.
    /// </summary>
    public class FeeType : Component, IFeeType {
        private IApplicationType m_ApplicationType;
        private IApplicationProcessState m_AddOnProcessState, m_AdditionalDepositMilestone, m_PayFeeMilestone;
        private Welririx.CDR.IFeeType m_FeeLibraryType, m_InitialDepositFeeLibraryType;
        private IEventHandler m_AddOnConditionFormula, m_QuantityFormula, m_MinimumBalanceFormula, m_ValueFormula;

        public FeeType() : base("FeeTypeKey", "ApplicationType", "AddOnProcessState", "FeeLibraryType") { }

        public int FeeTypeKey { get; set; }

        string IFeeType.FeeCode { get { return FeeLibraryType.FeeCode ?? ""; } set { FeeLibraryType.FeeCode = value; } }
        string IFeeType.FeeDescription { get { return FeeLibraryType.FeeDescription ?? ""; } set { FeeLibraryType.FeeDescription = value; } }
        ApplicationFeeType IFeeType.FeeClass { get { return FeeLibraryType.FeeClass; } set { FeeLibraryType.FeeClass = value; } }

        public FeeTypeUsedFor UsedFor { get; set; }
        public DateTime ExpireDate { get; set; }
        public decimal Value { get; set; }
        public decimal Quantity { get; set; }
        public decimal MinimumBalance { get; set; }
        public string FeeGroup { get; set; }
        public IApplicationType ApplicationType { get { return Ref(ref m_ApplicationType); } set { m_ApplicationType = value; } }
        public IApplicationProcessState AddOnProcessState { get { return Ref(ref m_AddOnProcessState); } set { m_AddOnProcessState = value; } }
        public IApplicationProcessState AdditionalDepositMilestone { get { return Ref(ref m_AdditionalDepositMilestone); } set { m_AdditionalDepositMilestone = value; } }
        public IApplicationProcessState PayFeeMilestone { get { return Ref(ref m_PayFeeMilestone); } set { m_PayFeeMilestone = value; } }
        public Welririx.CDR.IFeeType FeeLibraryType { get { return Ref(ref m_FeeLibraryType); } set { m_FeeLibraryType = value; } }
        public Welririx.CDR.IFeeType InitialDepositFeeLibraryType { get { return Ref(ref m_InitialDepositFeeLibraryType); } set { m_InitialDepositFeeLibraryType = value; } }
        public IEventHandler AddOnConditionFormula { get { return Ref(ref m_AddOnConditionFormula); } set { m_AddOnConditionFormula = value; } }
        public IEventHandler QuantityFormula { get { return Ref(ref m_QuantityFormula); } set { m_QuantityFormula = value; } }
        public IEventHandler MinimumBalanceFormula { get { return Ref(ref m_MinimumBalanceFormula); } set { m_MinimumBalanceFormula = value; } }
        public IEventHandler ValueFormula { get { return Ref(ref m_ValueFormula); } set { m_ValueFormula = value; } }

        public IFeeInspectionTypeLinkCollection InspectionTypes {
            get { return Child<IFeeInspectionTypeLinkCollection>("InspectionTypes", c => ((FeeInspectionTypeLinkCollection)c).FeeType = FeeTypeKey); }
        }

        public IFeeReviewTypeLinkCollection ReviewTypes {
            get { return Child<IFeeReviewTypeLinkCollection>("ReviewTypes", c => ((FeeReviewTypeLinkCollection)c).FeeType = FeeTypeKey); }
        }

        /// <summary>
        /// Loads by the natural ID: the library fee type (its key is required), the application type when
        /// set, and the add-on milestone when it is given: by key, by code within the application type, or
        /// blank within the application type (application-type level). An untouched milestone matches any.
        /// </summary>
        public override Result LoadByID() {
            int library = FeeLibraryType.FeeTypeKey;
            if (library <= 1) return Result.NoDataFound;
            int applicationType = ApplicationType.ApplicationTypeKey;
            int milestone = 0;
            IApplicationProcessState state = AddOnProcessState;
            string code = (state.Code ?? "").Trim();
            if (state.ProcessStateKey > 1) {
                milestone = state.ProcessStateKey;
            } else if (code.Length > 0) {
                IApplicationProcessState found = References.Milestone(applicationType, code);
                if (found == null) return Result.NoDataFound;
                milestone = found.ProcessStateKey;
            } else if (state.ApplicationType.ApplicationTypeKey > 1) {
                milestone = 1;
            }
            FeeType fee = Find(applicationType, milestone, library, 0);
            if (fee == null) return Result.NoDataFound;
            FeeTypeKey = fee.FeeTypeKey;
            return LoadByKey();
        }

        /// <summary>Refuses a fee type without a library fee type, and a second one of the same library fee
        /// type at the same level (application type or milestone).</summary>
        public override Result Add() {
            Result result = CheckUnique();
            if (result.HasFailed) return result;
            return SaveWithLinks(base.Add);
        }

        public override Result Update() {
            Result result = CheckUnique();
            if (result.HasFailed) return result;
            return SaveWithLinks(base.Update);
        }

        /// <summary>Refused while milestone status checks or inspection types use the fee type; its
        /// inspection and review type links go with it.</summary>
        public override Result Delete() {
            var users = new List<string>();
            if (References.Exist("Welririx.CDR.Use.ProcessStateFeeStatusCheck", "FeeType", FeeTypeKey)) users.Add("milestone status checks");
            if (References.Exist(typeof(InspectionType).FullName, "MaximumInspectionFee", FeeTypeKey)
                || References.Exist(typeof(InspectionType).FullName, "ReInspectionFee", FeeTypeKey)) users.Add("inspection types");
            if (users.Count > 0) return new Result(1, ResultSeverity.Error, References.Message("Fee type " + ((IFeeType)this).FeeCode, users));
            Result result = InspectionTypes.Delete();
            result += ReviewTypes.Delete();
            return result.IsSuccess ? base.Delete() : result;
        }

        private Result CheckUnique() {
            int library = FeeLibraryType.FeeTypeKey;
            if (library <= 1) return new Result(1, ResultSeverity.Error, "A fee type needs a fee library type.");
            int milestone = Math.Max(1, AddOnProcessState.ProcessStateKey);
            if (Find(ApplicationType.ApplicationTypeKey, milestone, library, FeeTypeKey) != null)
                return new Result(1, ResultSeverity.Error, "Fee Type " + ((IFeeType)this).FeeDescription + " already exists.");
            return Result.Success;
        }

        /// <summary>Saves the fee type, then (with ProcessCollectionsRecursively) its links, which take its key.</summary>
        private Result SaveWithLinks(Func<Result> save) {
            IFeeInspectionTypeLinkCollection inspections = InspectionTypes;
            IFeeReviewTypeLinkCollection reviews = ReviewTypes;
            bool recursive = ProcessCollectionsRecursively;
            ProcessCollectionsRecursively = false;
            Result result;
            try {
                result = save();
            } finally {
                ProcessCollectionsRecursively = recursive;
            }
            if (result.HasFailed || !recursive) return result;
            foreach (IFeeInspectionTypeLink link in inspections) ((FeeInspectionTypeLink)link).FeeType.FeeTypeKey = FeeTypeKey;
            foreach (IFeeReviewTypeLink link in reviews) ((FeeReviewTypeLink)link).FeeType.FeeTypeKey = FeeTypeKey;
            result += inspections.Update();
            result += reviews.Update();
            return result;
        }

        /// <summary>The first fee type of the library fee type (other than exceptKey) in the application type
        /// (any when 0) at the milestone (any when 0; 1: application-type level); null when none.</summary>
        internal static FeeType Find(int applicationTypeKey, int milestone, int libraryKey, int exceptKey) {
            var fees = new FeeTypeCollection { ApplicationType = Math.Max(0, applicationTypeKey), AddOnProcessState = Math.Max(0, milestone) };
            if (applicationTypeKey <= 1) fees.ApplicationType = 0;
            fees.Load();
            foreach (FeeType fee in fees)
                if (fee.FeeLibraryType.FeeTypeKey == libraryKey && fee.FeeTypeKey != exceptKey) return fee;
            return null;
        }
    }

    /// <summary>The fee types of an application type; the fee grids of one kind bind to the items of
    /// that fee class (StandardFees, InitialDepositFees, AdditionalDeposits, AtCostFees).</summary>
    public class FeeTypeCollection : ComponentCollection<IFeeType>, IFeeTypeCollection {
        public FeeTypeCollection() : base("ApplicationType", "AddOnProcessState", "FeeGroup") { }

        public int ApplicationType { get; set; }
        public int AddOnProcessState { get; set; }
        public string FeeGroup { get; set; }

        public List<IFeeType> StandardFees { get { return OfClass(ApplicationFeeType.Standard); } }
        public List<IFeeType> InitialDepositFees { get { return OfClass(ApplicationFeeType.InitialDeposit); } }
        public List<IFeeType> AdditionalDeposits { get { return OfClass(ApplicationFeeType.AdditionalDeposit); } }
        public List<IFeeType> AtCostFees { get { return OfClass(ApplicationFeeType.AtCost); } }

        private List<IFeeType> OfClass(ApplicationFeeType feeClass) {
            return this.Cast<IFeeType>().Where(f => f.FeeClass == feeClass).ToList();
        }
    }
}
