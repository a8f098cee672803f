using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    /// <summary>The kind of a milestone status check (the check's grid and picker follow it).</summary>
    public enum UseProcessStateCheckType {
        NoCheckType = 0,
        ConditionApproval,
        ConditionUnapproved,
        Condition,
        Fee,
        Inspection,
        Review,
        License,
        ApplicationCase,
        Formula,
        Rule
    }

    /// <summary>The condition check kinds compared with IProcessStateStatusCheck.CheckType: a check on the
    /// condition type alone is the unapproved-condition check; the other also holds an approval code.</summary>
    public static class ProcessStateCheckType {
        public const UseProcessStateCheckType ConditionType = UseProcessStateCheckType.ConditionUnapproved;
        public const UseProcessStateCheckType ConditionApproval = UseProcessStateCheckType.ConditionApproval;
    }

    public interface IProcessStateStatusCheck : IComponent {
        int ProcessStateStatusCheckKey { get; set; }
        IApplicationProcessState ProcessState { get; }
        UseProcessStateCheckType CheckType { get; set; }
        IEventHandler CheckFormula { get; }
        IProcessStateConditionStatusCheckCollection ProcessStateConditionStatusChecks { get; }
        IProcessStateFeeStatusCheckCollection ProcessStateFeeStatusChecks { get; }
        IProcessStateInspectionStatusCheckCollection ProcessStateInspStatusChecks { get; }
        IProcessStateReviewStatusCheckCollection ProcessStateReviewStatusChecks { get; }
        IProcessStateCaseStatusCheckCollection ProcessStateCaseStatusChecks { get; }
    }

    public interface IProcessStateStatusCheckCollection : IComponentCollection { }

    /// <summary>A status check of a milestone: the header of the condition, fee, inspection, review and
    /// case rows that must hold before an application leaves the milestone.</summary>
    public class ProcessStateStatusCheck : Component, IProcessStateStatusCheck {
        private IApplicationProcessState m_ProcessState;
        private IEventHandler m_CheckFormula;

        public ProcessStateStatusCheck() : base("ProcessStateStatusCheckKey") { }

        public int ProcessStateStatusCheckKey { get; set; }
        /// <summary>The milestone; given by its key only, it is loaded when read (its application type
        /// goes to the check's rows).</summary>
        public IApplicationProcessState ProcessState {
            get {
                IApplicationProcessState state = Ref(ref m_ProcessState);
                if (!state.IsLoaded && state.ProcessStateKey > 1) state.LoadByKey();
                return state;
            }
            set { m_ProcessState = value; }
        }
        public UseProcessStateCheckType CheckType { get; set; }
        public IEventHandler CheckFormula { get { return Ref(ref m_CheckFormula); } set { m_CheckFormula = value; } }

        public IProcessStateConditionStatusCheckCollection ProcessStateConditionStatusChecks {
            get { return Child<ProcessStateConditionStatusCheckCollection>("ProcessStateConditionStatusChecks", c => c.ProcessStateStatusCheck = ProcessStateStatusCheckKey); }
        }

        public IProcessStateFeeStatusCheckCollection ProcessStateFeeStatusChecks {
            get { return Child<ProcessStateFeeStatusCheckCollection>("ProcessStateFeeStatusChecks", c => c.ProcessStateStatusCheck = ProcessStateStatusCheckKey); }
        }

        public IProcessStateInspectionStatusCheckCollection ProcessStateInspStatusChecks {
            get { return Child<ProcessStateInspectionStatusCheckCollection>("ProcessStateInspStatusChecks", c => c.ProcessStateStatusCheck = ProcessStateStatusCheckKey); }
        }

        public IProcessStateReviewStatusCheckCollection ProcessStateReviewStatusChecks {
            get { return Child<ProcessStateReviewStatusCheckCollection>("ProcessStateReviewStatusChecks", c => c.ProcessStateStatusCheck = ProcessStateStatusCheckKey); }
        }

        public IProcessStateCaseStatusCheckCollection ProcessStateCaseStatusChecks {
            get { return Child<ProcessStateCaseStatusCheckCollection>("ProcessStateCaseStatusChecks", c => c.ProcessStateStatusCheckKey = ProcessStateStatusCheckKey); }
        }

        private IComponentCollection[] Checks {
            get {
                return new IComponentCollection[] { ProcessStateConditionStatusChecks, ProcessStateFeeStatusChecks,
                    ProcessStateInspStatusChecks, ProcessStateReviewStatusChecks, ProcessStateCaseStatusChecks };
            }
        }

        /// <summary>A reload also reloads the check rows, so that rows saved on their own since show.</summary>
        public override Result LoadByKey() {
            Result result = base.LoadByKey();
            if (result.IsSuccess && !result.IsNoDataFound)
                foreach (IComponentCollection c in Checks) c.Load();
            return result;
        }

        /// <summary>Stores the check with the rows the user added while it was unsaved (they carry
        /// temporary keys and live only in the check's collections); each row gets a real key.</summary>
        public override Result Add() {
            if (ProcessState.ProcessStateKey <= 1)
                return new Result(1, ResultSeverity.Error, "A status check needs the milestone it belongs to.");
            IComponentCollection[] pending = Checks;
            bool recursive = ProcessCollectionsRecursively;
            ProcessCollectionsRecursively = false;
            Result result;
            try {
                result = base.Add();
            } finally {
                ProcessCollectionsRecursively = recursive;
            }
            if (result.IsSuccess) result += AddRows(pending[0], r => ((IProcessStateConditionStatusCheck)r).ProcessStateStatusCheck);
            if (result.IsSuccess) result += AddRows(pending[1], r => ((IProcessStateFeeStatusCheck)r).ProcessStateStatusCheck);
            if (result.IsSuccess) result += AddRows(pending[2], r => ((IProcessStateInspectionStatusCheck)r).ProcessStateStatusCheck);
            if (result.IsSuccess) result += AddRows(pending[3], r => ((IProcessStateReviewStatusCheck)r).ProcessStateStatusCheck);
            if (result.IsSuccess) result += AddRows(pending[4], r => ((IProcessStateCaseStatusCheck)r).ProcessStateStatusCheckKey);
            return result;
        }

        private Result AddRows(IComponentCollection rows, Func<IComponent, IProcessStateStatusCheck> parentOf) {
            Result result = Result.Success;
            foreach (IComponent row in rows) {
                parentOf(row).ProcessStateStatusCheckKey = ProcessStateStatusCheckKey;
                result += row.Add();
                if (!result.IsSuccess) break;
            }
            return result;
        }

        /// <summary>The check rows belong to the check and go with it.</summary>
        public override Result Delete() {
            Result result = Result.Success;
            if (ProcessStateStatusCheckKey > 1)
                foreach (IComponentCollection rows in Checks) {
                    rows.Load();
                    result += rows.Delete();
                    if (!result.IsSuccess) return result;
                }
            return result + base.Delete();
        }
    }

    public class ProcessStateStatusCheckCollection : ComponentCollection<IProcessStateStatusCheck>, IProcessStateStatusCheckCollection {
        public ProcessStateStatusCheckCollection() : base("ProcessState") { }

        /// <summary>The milestone key the checks are filtered by.</summary>
        public int ProcessState { get; set; }
    }
}
