using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Use {

    public interface IApplicationProcessStateBase : IComponent {
        /// <summary>The key; 1 is none.</summary>
        int ProcessStateKey { get; set; }
        string Code { get; set; }
        IApplicationType ApplicationType { get; set; }
    }

    public interface IApplicationProcessState : IApplicationProcessStateBase {
        string Description { get; set; }
        int DisplayOrder { get; set; }
        bool IsInitialProcessState { get; set; }
        bool IsCompletedProcessState { get; set; }
        /// <summary>The status an application takes in this milestone.</summary>
        IStatusCode UseApplicationStatus { get; }
        IApplicationProcessState DefaultNextState { get; set; }
        IEventHandler NextStateFormula { get; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }
        IProcessStateStatusCheckCollection ProcessStateStatusChecks { get; }
        IConstraintCollection Constraints { get; }
        /// <summary>The inspection types added on at this milestone.</summary>
        IInspectionTypeCollection InspectionTypes { get; }
        /// <summary>The review types added on at this milestone.</summary>
        IReviewTypeCollection ReviewTypes { get; }
        /// <summary>Creates the milestone's constraint rows before it is added.</summary>
        Result AddConstraints();
    }

    public interface IApplicationProcessStateCollection : IComponentCollection {
        /// <summary>The application type key the milestones are filtered by.</summary>
        int ApplicationType { get; set; }
    }

    /// <summary>A milestone of an application type (natural ID: application type and code).</summary>
    public class ApplicationProcessState : CheckedComponent, IApplicationProcessState {
        /// <summary>Delete refused: the milestone is another milestone's default next milestone.</summary>
        public const long DefaultNextStateInUse = 6012;
        /// <summary>Delete refused: other records refer to the milestone.</summary>
        public const long ReferencedByOthers = 6007;

        private string m_Code;
        private string m_Description;
        private IApplicationType m_ApplicationType;
        private IStatusCode m_UseApplicationStatus;
        private IApplicationProcessState m_DefaultNextState;
        private IEventHandler m_NextStateFormula;
        private bool m_clearing;

        public ApplicationProcessState() : base("ProcessStateKey", "ApplicationType", "Code") { }

        public int ProcessStateKey { get; set; }
        /// <summary>The code; a milestone given only its key loads its stored row when the code is first read.</summary>
        public string Code {
            get {
                if (string.IsNullOrEmpty(m_Code) && ProcessStateKey > 1 && !IsLoaded && !m_clearing) LoadByKey();
                return m_Code ?? "";
            }
            set { m_Code = value; }
        }
        public string Description { get { return m_Description ?? ""; } set { m_Description = value; } }
        public int DisplayOrder { get; set; }
        public bool IsInitialProcessState { get; set; }
        public bool IsCompletedProcessState { get; set; }
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpireDate { get; set; }

        public IApplicationType ApplicationType {
            get { return m_clearing ? m_ApplicationType : Ref(ref m_ApplicationType); }
            set { m_ApplicationType = value; }
        }

        public IStatusCode UseApplicationStatus {
            get { return m_clearing ? m_UseApplicationStatus : Ref(ref m_UseApplicationStatus); }
            set { m_UseApplicationStatus = value; }
        }

        public IApplicationProcessState DefaultNextState {
            get { return m_clearing ? m_DefaultNextState : Ref(ref m_DefaultNextState); }
            set { m_DefaultNextState = value; }
        }

        public IEventHandler NextStateFormula {
            get { return m_clearing ? m_NextStateFormula : Ref(ref m_NextStateFormula); }
            set { m_NextStateFormula = value; }
        }

        public IProcessStateStatusCheckCollection ProcessStateStatusChecks {
            get { return Child<ProcessStateStatusCheckCollection>("ProcessStateStatusChecks", c => c.ProcessState = ProcessStateKey); }
        }

        public IConstraintCollection Constraints {
            get { return Child<IConstraintCollection>("Constraints", c => c.Milestone = ProcessStateKey); }
        }

        public IInspectionTypeCollection InspectionTypes {
            get { return Child<IInspectionTypeCollection>("InspectionTypes", c => c.AddOnProcessState = ProcessStateKey); }
        }

        public IReviewTypeCollection ReviewTypes {
            get { return Child<IReviewTypeCollection>("ReviewTypes", c => c.AddOnProcessState = ProcessStateKey); }
        }

        /// <summary>Drops the referenced components instead of clearing them: the application type is
        /// often shared with another component (DefaultNextState.ApplicationType = ApplicationType), and
        /// the default next milestone is a milestone too (clearing it would go on without end).</summary>
        public override Result Clear() {
            m_ApplicationType = null;
            m_UseApplicationStatus = null;
            m_DefaultNextState = null;
            m_NextStateFormula = null;
            m_clearing = true;
            try {
                return base.Clear();
            } finally {
                m_clearing = false;
            }
        }

        /// <summary>Loads by the natural ID (application type and code) when both are given, else as any component.</summary>
        public override Result Load() {
            if (Code.Trim().Length > 0 && ApplicationType.ApplicationTypeKey > 1) return LoadByID();
            return base.Load();
        }

        /// <summary>Gives the new milestone a copy of each constraint of its application type; the copies
        /// are stored with the milestone.</summary>
        public Result AddConstraints() {
            if (ApplicationType.ApplicationTypeKey <= 1) return Result.Success;
            var typeRows = new ConstraintCollection { ApplicationTypeKey = ApplicationType.ApplicationTypeKey, Milestone = 1 };
            Result result = typeRows.Load();
            if (result.HasFailed) return result;
            foreach (IConstraint row in typeRows)
                Constraints.Add(new Constraint { ConstraintName = row.ConstraintName, ConstraintControlType = row.ConstraintControlType, Setting = row.Setting, Milestone = this });
            return Result.Success;
        }

        /// <summary>A milestone needs its application type and a code unique within it; the status and
        /// the default next milestone, typed as codes, are found by them (the next milestone within the
        /// same application type).</summary>
        protected override Result CheckBeforeSave(bool adding) {
            if (ApplicationType.ApplicationTypeKey <= 1)
                return new Result(1, ResultSeverity.Error, "A milestone needs its application type.");
            if (Code.Trim().Length == 0)
                return new Result(1, ResultSeverity.Error, "A milestone needs a code.");
            var other = new ApplicationProcessState();
            other.ApplicationType.ApplicationTypeKey = ApplicationType.ApplicationTypeKey;
            other.Code = Code;
            if (!other.LoadByID().IsNoDataFound && other.ProcessStateKey != ProcessStateKey)
                return new Result(1, ResultSeverity.Error, "Process State " + Code + " already exists.");

            if (UseApplicationStatus.Code.Trim().Length == 0)
                UseApplicationStatus.Clear();
            else if (UseApplicationStatus.LoadByID().IsNoDataFound)
                return new Result(1, ResultSeverity.Error, "Invalid Status Code " + UseApplicationStatus.Code + ".");

            string next = DefaultNextState.Code.Trim();
            if (next.Length > 0) {
                var target = new ApplicationProcessState();
                target.ApplicationType.ApplicationTypeKey = ApplicationType.ApplicationTypeKey;
                target.Code = next;
                if (target.LoadByID().IsNoDataFound)
                    return new Result(1, ResultSeverity.Error, "Invalid default next milestone " + next + ".");
                DefaultNextState.ProcessStateKey = target.ProcessStateKey;
            }
            return Result.Success;
        }

        /// <summary>Refused while another milestone goes on to this one by default (code 6012), or, with a
        /// ResultException of code 6007, while types, fees, license groups, details or schedules are
        /// added on at it. Its status checks and constraints go with it.</summary>
        public override Result Delete() {
            if (ProcessStateKey <= 1) return Result.NoDataFound;
            var states = new ApplicationProcessStateCollection();
            states.Load(Where("ApplicationProcessState.DefaultNextState.ProcessStateKey"));
            foreach (IApplicationProcessState s in states)
                if (s.ProcessStateKey != ProcessStateKey)
                    return new Result(DefaultNextStateInUse, ResultSeverity.Error, "Milestone " + Code + " is the default next milestone of " + s.Code + ".");

            string users = UsedBy();
            if (users.Length > 0) {
                string message = "DELETE statement conflicted with COLUMN REFERENCE constraint: milestone " + Code + " is used by " + users + ".";
                // The refusal ends the caller's transaction, as the database error would.
                RollBackTransaction();
                throw new ResultException(message, new Result(ReferencedByOthers, ResultSeverity.Error, message));
            }
            return DeleteWithRows();
        }

        /// <summary>Deletes the milestone with its status checks and constraints, without the checks of
        /// Delete (for the deletion of its application type).</summary>
        internal Result DeleteWithRows() {
            Result result = Result.Success;
            IComponentCollection[] rows = { ProcessStateStatusChecks, Constraints };
            foreach (IComponentCollection c in rows) {
                c.Load();
                result += c.Delete();
                if (!result.IsSuccess) return result;
            }
            return result + base.Delete();
        }

        /// <summary>What is added on at this milestone (or pays or deposits at it); empty when nothing.</summary>
        private string UsedBy() {
            var users = new System.Collections.Generic.List<string>();
            var inspections = ServerApplication.NewComponent<IInspectionTypeCollection>();
            inspections.AddOnProcessState = ProcessStateKey;
            if (!inspections.Load().IsNoDataFound) users.Add("inspection types");
            var reviews = ServerApplication.NewComponent<IReviewTypeCollection>();
            reviews.AddOnProcessState = ProcessStateKey;
            if (!reviews.Load().IsNoDataFound) users.Add("review types");
            var conditions = ServerApplication.NewComponent<IConditionTypeCollection>();
            conditions.AddOnProcessState = ProcessStateKey;
            if (!conditions.Load().IsNoDataFound) users.Add("condition types");
            var fees = ServerApplication.NewComponent<IFeeTypeCollection>();
            fees.AddOnProcessState = ProcessStateKey;
            if (!fees.Load().IsNoDataFound
                || !fees.Load(Where("FeeType.PayFeeMilestone.ProcessStateKey")).IsNoDataFound
                || !fees.Load(Where("FeeType.AdditionalDepositMilestone.ProcessStateKey")).IsNoDataFound)
                users.Add("fee types");
            var licenseGroups = ServerApplication.NewComponent<ILicenseGroupCollection>();
            licenseGroups.AddOnProcessState = ProcessStateKey;
            if (!licenseGroups.Load().IsNoDataFound) users.Add("license groups");
            var details = ServerApplication.NewComponent<IApplicationDetailTypeCollection>();
            details.AddOnProcessState = ProcessStateKey;
            if (!details.Load().IsNoDataFound) users.Add("application detail types");
            var schedules = ServerApplication.NewComponent<IPeriodicInspectionScheduleSetupCollection>();
            schedules.AddOnProcessState = ProcessStateKey;
            if (!schedules.Load().IsNoDataFound) users.Add("periodic inspection schedules");
            return string.Join(", ", users);
        }

        private DBOperativeCollection Where(string path) {
            var where = new DBOperativeCollection();
            where.Add(new IDOperativeByCommonID("CDR.Use", path, ComparisonOperator.Equal, ProcessStateKey));
            return where;
        }
    }

    public class ApplicationProcessStateCollection : ComponentCollection<IApplicationProcessState>, IApplicationProcessStateCollection {
        public ApplicationProcessStateCollection() : base("ApplicationType") { }

        public int ApplicationType { get; set; }
    }
}
