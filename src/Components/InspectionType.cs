using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Use {

    public interface IInspectionType : IComponent, IComponentCode {
        int InspectionTypeKey { get; set; }
        string Description { get; set; }
        DateTime ExpireDate { get; set; }
        IApplicationType ApplicationType { get; set; }
        IApplicationProcessState AddOnProcessState { get; set; }
        IEventHandler AddOnConditionFormula { get; set; }
        IEventHandler AssignmentGroupFormula { get; set; }
        IEventHandler ScheduleConditionFormula { get; set; }
        IEventHandler MaximumInspectionFormula { get; set; }
        IEventHandler ReInspectionFeeFormula { get; set; }
        IFeeType MaximumInspectionFee { get; set; }
        IFeeType ReInspectionFee { get; set; }
        IInspectionDetailTypeCollection InspectionDetailTypes { get; }
        IInspectionTypeGroupLinkCollection FilterGroupLinks { get; }
        Result ValidateInspectionType();
        string CheckCollectionConstraints();
    }

    public interface IInspectionTypeCollection : IComponentCollection {
        /// <summary>The application type key the items are filtered by.</summary>
        int ApplicationType { get; set; }
        /// <summary>The add-on milestone key the items are filtered by (1: application-type level only).</summary>
        int AddOnProcessState { get; set; }
        /// <summary>The fee type key of the maximum inspection fee the items are filtered by.</summary>
        int MaximumInspectionFee { get; set; }
    }

    /// <summary>An inspection type of an application type (natural ID: application type and code).</summary>
    public class InspectionType : ApplicationCheckType, IInspectionType {
        private IEventHandler m_AssignmentGroupFormula, m_ScheduleConditionFormula, m_MaximumInspectionFormula, m_ReInspectionFeeFormula;
        private IFeeType m_MaximumInspectionFee, m_ReInspectionFee;

        public InspectionType() : base("InspectionTypeKey", "Inspection") { }

        public int InspectionTypeKey { get; set; }
        public IEventHandler AssignmentGroupFormula { get { return Ref(ref m_AssignmentGroupFormula); } set { m_AssignmentGroupFormula = value; } }
        public IEventHandler ScheduleConditionFormula { get { return Ref(ref m_ScheduleConditionFormula); } set { m_ScheduleConditionFormula = value; } }
        public IEventHandler MaximumInspectionFormula { get { return Ref(ref m_MaximumInspectionFormula); } set { m_MaximumInspectionFormula = value; } }
        public IEventHandler ReInspectionFeeFormula { get { return Ref(ref m_ReInspectionFeeFormula); } set { m_ReInspectionFeeFormula = value; } }
        public IFeeType MaximumInspectionFee { get { return Ref(ref m_MaximumInspectionFee); } set { m_MaximumInspectionFee = value; } }
        public IFeeType ReInspectionFee { get { return Ref(ref m_ReInspectionFee); } set { m_ReInspectionFee = value; } }

        public IInspectionDetailTypeCollection InspectionDetailTypes {
            get { return Child<IInspectionDetailTypeCollection>("InspectionDetailTypes", c => ((InspectionDetailTypeCollection)c).InspectionType = InspectionTypeKey); }
        }

        /// <summary>The inspection-result filter groups this type is linked to (loaded by this type's key).</summary>
        public IInspectionTypeGroupLinkCollection FilterGroupLinks {
            get { return FilterGroupLinksBy<IInspectionTypeGroupLinkCollection>("InspectionTypeGroupLink.InspectionType.InspectionTypeKey"); }
        }

        public Result ValidateInspectionType() { return Validate(); }

        public string CheckCollectionConstraints() { return UsedBy(); }

        protected override IComponentCollection TypesOf(int applicationTypeKey) {
            return new InspectionTypeCollection { ApplicationType = applicationTypeKey };
        }

        protected override void ListUsers(List<string> users, int key) {
            if (References.Exist("Welririx.CDR.Use.ProcessStateInspectionStatusCheck", "InspectionType", key)) users.Add("milestone status checks");
            if (References.Exist(typeof(PeriodicInspectionScheduleSetup).FullName, "InspectionType", key)) users.Add("periodic inspection schedules");
            if (References.Exist(typeof(PeriodicInspectionBatchConfiguration).FullName, "InspectionType", key)) users.Add("periodic inspection batch configurations");
            if (References.Exist(typeof(FeeInspectionTypeLink).FullName, "InspectionType", key)) users.Add("at-cost fee types");
            if (References.Exist(typeof(InspectionTypeCodeViolationGroup).FullName, "InspectionType", key)) users.Add("code violation groups");
            if (References.Exist(typeof(InspectionDetailType).FullName, "InspectionType", key)) users.Add("inspection detail types");
            if (References.Exist("Welririx.CDR.Use.InspectionTypeGroupLink", "InspectionType", key)) users.Add("inspection result filter groups");
        }

        /// <summary>The type of the code (compared without case) in the application type; null when none.</summary>
        internal static InspectionType Find(int applicationTypeKey, string code) {
            return (InspectionType)new InspectionType().FindByCode(applicationTypeKey, code);
        }
    }

    public class InspectionTypeCollection : ComponentCollection<IInspectionType>, IInspectionTypeCollection {
        public InspectionTypeCollection() : base("ApplicationType", "AddOnProcessState", "MaximumInspectionFee") { }

        public int ApplicationType { get; set; }
        public int AddOnProcessState { get; set; }
        public int MaximumInspectionFee { get; set; }
    }

    /// <summary>Looks up stored rows for the setup components: references to a row (deletes are refused
    /// while any exist) and milestones by code.</summary>
    internal static class References {
        /// <summary>True when a stored row of the table (a component class) holds the key in the column.</summary>
        internal static bool Exist(string table, string column, int key) {
            if (key <= 1) return false;
            foreach (Dictionary<string, object> row in Store.Table(table).Values) {
                object value;
                if (row.TryGetValue(column, out value) && Converter.CastToInt(value) == key) return true;
            }
            return false;
        }

        /// <summary>"X cannot be deleted: it is used by a, b." for the users found; "" when none.</summary>
        internal static string Message(string what, List<string> users) {
            return users.Count == 0 ? "" : what + " cannot be deleted: it is used by " + string.Join(", ", users) + ".";
        }

        /// <summary>One condition "path = value".</summary>
        internal static DBOperativeCollection Where(string path, object value) {
            var where = new DBOperativeCollection();
            where.Add(new IDOperativeByCommonID("CDR.Use", path, ComparisonOperator.Equal, value));
            return where;
        }

        /// <summary>The milestone of the application type with the code (compared without case); null when none.</summary>
        internal static IApplicationProcessState Milestone(int applicationTypeKey, string code) {
            if (applicationTypeKey <= 1 || code == null || code.Trim().Length == 0) return null;
            var states = ServerApplication.NewComponent<IApplicationProcessStateCollection>();
            if (states == null) return null;
            states.ApplicationType = applicationTypeKey;
            states.Load();
            foreach (IApplicationProcessState state in states)
                if (string.Equals((state.Code ?? "").Trim(), code.Trim(), StringComparison.OrdinalIgnoreCase)) return state;
            return null;
        }
    }
}
