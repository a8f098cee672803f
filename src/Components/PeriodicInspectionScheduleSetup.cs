/*
 * Models a schedule of periodic inspections, along with the collection that lists schedules by
 * application type key and add-on milestone key. Adding and updating share one path. First,
 * ResolveReferences checks that an application type key is set. It then replaces the milestone and
 * the inspection type, both typed as codes, with the records found for those codes within that
 * application type. Only when that succeeds does the base Add or Update run. Update first rejects
 * a schedule whose key is still 1 or less. Every failure comes back as an error Result with code 1
 * rather than an exception.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;

namespace Welririx.CDR.Use {

    /// <summary>A schedule of periodic inspections of one inspection type, for applications of an
    /// application type (from a milestone on, when AddOnProcessState is set).</summary>
    public interface IPeriodicInspectionScheduleSetup : IComponent {
        int PeriodicInspectionScheduleSetupKey { get; set; }
        IApplicationType ApplicationType { get; set; }
        IApplicationProcessState AddOnProcessState { get; set; }
        IInspectionType InspectionType { get; set; }
        ITimeSchedule TimeSchedule { get; set; }
        IEventHandler AddOnConditionFormula { get; set; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }
        bool AutoAssign { get; set; }
        bool Hold { get; set; }
        bool AddAsHold { get; set; }
        string AssignTo { get; set; }
        string Comments { get; set; }
        Result AddPeriodicInspectionScheduleSetup();
        Result UpdatePeriodicInspectionScheduleSetup();
    }

    public interface IPeriodicInspectionScheduleSetupCollection : IComponentCollection {
        /// <summary>The application type key the items are filtered by.</summary>
        int ApplicationType { get; set; }
        /// <summary>The add-on milestone key the items are filtered by (1: application-type level only).</summary>
        int AddOnProcessState { get; set; }
    }

    public class PeriodicInspectionScheduleSetup : Component, IPeriodicInspectionScheduleSetup {
        private string m_AssignTo, m_Comments;
        private IApplicationType m_ApplicationType;
        private IApplicationProcessState m_AddOnProcessState;
        private IInspectionType m_InspectionType;
        private ITimeSchedule m_TimeSchedule;
        private IEventHandler m_AddOnConditionFormula;

        public PeriodicInspectionScheduleSetup() : base("PeriodicInspectionScheduleSetupKey") { }

        public int PeriodicInspectionScheduleSetupKey { get; set; }
        public IApplicationType ApplicationType { get { return Ref(ref m_ApplicationType); } set { m_ApplicationType = value; } }
        public IApplicationProcessState AddOnProcessState { get { return Ref(ref m_AddOnProcessState); } set { m_AddOnProcessState = value; } }
        public IInspectionType InspectionType { get { return Ref(ref m_InspectionType); } set { m_InspectionType = value; } }
        public ITimeSchedule TimeSchedule { get { return Ref(ref m_TimeSchedule); } set { m_TimeSchedule = value; } }
        public IEventHandler AddOnConditionFormula { get { return Ref(ref m_AddOnConditionFormula); } set { m_AddOnConditionFormula = value; } }
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpireDate { get; set; }
        public bool AutoAssign { get; set; }
        public bool Hold { get; set; }
        public bool AddAsHold { get; set; }
        /// <summary>
        /// AssignTo and Comments read back as empty strings when they were never set or were set to
        /// null.
        /// </summary>
        public string AssignTo { get { return m_AssignTo ?? ""; } set { m_AssignTo = value; } }
        public string Comments { get { return m_Comments ?? ""; } set { m_Comments = value; } }

        /// <summary>Adds the schedule once its milestone and inspection type are found by their codes.</summary>
        public Result AddPeriodicInspectionScheduleSetup() {
            Result result = ResolveReferences();
            // A failed lookup is returned unchanged, and Add is not called.
            return result.HasFailed ? result : Add();
        }

        /// <summary>Updates the schedule once its milestone and inspection type are found by their codes.</summary>
        public Result UpdatePeriodicInspectionScheduleSetup() {
            // Keys of 1 or less count as not yet saved, the same bound ResolveReferences uses for
            // the application type and inspection type keys. The check runs before
            // ResolveReferences, so for such a schedule nothing is looked up or replaced.
            if (PeriodicInspectionScheduleSetupKey <= 1) return new Result(1, ResultSeverity.Error, "The periodic inspection schedule has not been saved yet.");
            Result result = ResolveReferences();
            return result.HasFailed ? result : Update();
        }

        /// <summary>The milestone and the inspection type are typed as codes: each is found by its code
        /// within the schedule's application type (a blank milestone means none; the inspection type is
        /// required).</summary>
        private Result ResolveReferences() {
            // Only the application type key is read; the application type itself is never loaded.
            // Both searches below are scoped by this key.
            int applicationType = ApplicationType.ApplicationTypeKey;
            if (applicationType <= 1) return new Result(1, ResultSeverity.Error, "A periodic inspection schedule needs an application type.");
            // The milestone code is null-guarded and trimmed, so a null, empty or all-blank code
            // skips the search and leaves AddOnProcessState as it was. For example, " DESIGN " is
            // searched as "DESIGN".
            string stateCode = (AddOnProcessState.Code ?? "").Trim();
            if (stateCode.Length > 0) {
                IApplicationProcessState state = References.Milestone(applicationType, stateCode);
                // A null answer from References.Milestone is treated as no match, and the error
                // names both the trimmed code and the application type.
                if (state == null) return new Result(1, ResultSeverity.Error, "Invalid milestone " + stateCode + " for application type " + ApplicationType.ApplicationType + ".");
                // The found milestone replaces the typed one, so the following Add or Update works
                // with the found record.
                AddOnProcessState = state;
            }
            string typeCode = InspectionType.Code.Trim();
            if (typeCode.Length > 0) {
                // Fully qualified because inside this class the simple name InspectionType binds
                // to the property of type IInspectionType, not to the InspectionType class that
                // declares Find.
                IInspectionType type = Welririx.CDR.Use.InspectionType.Find(applicationType, typeCode);
                if (type == null) return new Result(1, ResultSeverity.Error, "Invalid inspection type " + typeCode + " for application type " + ApplicationType.ApplicationType + ".");
                InspectionType = type;
            } else if (InspectionType.InspectionTypeKey <= 1) {
                return new Result(1, ResultSeverity.Error, "A periodic inspection schedule needs an inspection type.");
            }
            return Result.Success;
        }
    }

    public class PeriodicInspectionScheduleSetupCollection : ComponentCollection<IPeriodicInspectionScheduleSetup>, IPeriodicInspectionScheduleSetupCollection {
        /// <summary>
        /// The two names passed to the base match the ApplicationType and AddOnProcessState filter
        /// properties declared below.
        /// </summary>
        public PeriodicInspectionScheduleSetupCollection() : base("ApplicationType", "AddOnProcessState") { }

        public int ApplicationType { get; set; }
        public int AddOnProcessState { get; set; }
    }
}
