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
    public class InspectionType : Component, IInspectionType {
        private string m_Code, m_Description;
        private IApplicationType m_ApplicationType;
        private IApplicationProcessState m_AddOnProcessState;
        private IEventHandler m_AddOnConditionFormula, m_AssignmentGroupFormula, m_ScheduleConditionFormula, m_MaximumInspectionFormula, m_ReInspectionFeeFormula;
        private IFeeType m_MaximumInspectionFee, m_ReInspectionFee;
        private IInspectionTypeGroupLinkCollection m_FilterGroupLinks;
        private int m_FilterGroupLinksOwner;

        public InspectionType() : base("InspectionTypeKey", "ApplicationType", "Code") { }

        public int InspectionTypeKey { get; set; }
        public string Code { get { return m_Code ?? ""; } set { m_Code = value; } }
        public string Description { get { return m_Description ?? ""; } set { m_Description = value; } }
        public DateTime ExpireDate { get; set; }
        public IApplicationType ApplicationType { get { return Ref(ref m_ApplicationType); } set { m_ApplicationType = value; } }
        public IApplicationProcessState AddOnProcessState { get { return Ref(ref m_AddOnProcessState); } set { m_AddOnProcessState = value; } }
        public IEventHandler AddOnConditionFormula { get { return Ref(ref m_AddOnConditionFormula); } set { m_AddOnConditionFormula = value; } }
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
            get {
                if (m_FilterGroupLinks == null || m_FilterGroupLinksOwner != InspectionTypeKey) {
                    m_FilterGroupLinks = ServerApplication.NewComponent<IInspectionTypeGroupLinkCollection>();
                    m_FilterGroupLinksOwner = InspectionTypeKey;
                    if (m_FilterGroupLinks != null && InspectionTypeKey > 1)
                        m_FilterGroupLinks.Load(References.Where("InspectionTypeGroupLink.InspectionType.InspectionTypeKey", InspectionTypeKey));
                }
                return m_FilterGroupLinks;
            }
        }

        /// <summary>Finds the effective type of this Code in this ApplicationType and takes its key:
        /// NoDataFound when there is none or it has expired.</summary>
        public Result ValidateInspectionType() {
            InspectionType found = Find(ApplicationType.ApplicationTypeKey, Code);
            if (found == null || !found.IsEffective) return Result.NoDataFound;
            InspectionTypeKey = found.InspectionTypeKey;
            return Result.Success;
        }

        /// <summary>Why this type cannot be deleted (the records that use it); "" when it can.</summary>
        public string CheckCollectionConstraints() {
            var users = new List<string>();
            int key = InspectionTypeKey;
            if (References.Exist("Welririx.CDR.Use.ProcessStateInspectionStatusCheck", "InspectionType", key)) users.Add("milestone status checks");
            if (References.Exist(typeof(PeriodicInspectionScheduleSetup).FullName, "InspectionType", key)) users.Add("periodic inspection schedules");
            if (References.Exist(typeof(PeriodicInspectionBatchConfiguration).FullName, "InspectionType", key)) users.Add("periodic inspection batch configurations");
            if (References.Exist(typeof(FeeInspectionTypeLink).FullName, "InspectionType", key)) users.Add("at-cost fee types");
            if (References.Exist(typeof(InspectionTypeCodeViolationGroup).FullName, "InspectionType", key)) users.Add("code violation groups");
            if (References.Exist(typeof(InspectionDetailType).FullName, "InspectionType", key)) users.Add("inspection detail types");
            if (References.Exist("Welririx.CDR.Use.InspectionTypeGroupLink", "InspectionType", key)) users.Add("inspection result filter groups");
            return References.Message("Inspection type " + Code, users);
        }

        /// <summary>Refuses a type without a code and a second type of the same code in the application type.</summary>
        public override Result Add() {
            if (Code.Trim().Length == 0) return new Result(1, ResultSeverity.Error, "An inspection type needs a code.");
            if (Find(ApplicationType.ApplicationTypeKey, Code) != null)
                return new Result(1, ResultSeverity.Error, "Inspection type " + Code + " with Application type " + ApplicationType.ApplicationType + " already exists.");
            return base.Add();
        }

        public override Result Update() {
            if (Code.Trim().Length == 0) return new Result(1, ResultSeverity.Error, "An inspection type needs a code.");
            InspectionType other = Find(ApplicationType.ApplicationTypeKey, Code);
            if (other != null && other.InspectionTypeKey != InspectionTypeKey) return new Result(1, ResultSeverity.Error, "Inspection Type already exists");
            return base.Update();
        }

        /// <summary>Refused while other records use the type (see CheckCollectionConstraints).</summary>
        public override Result Delete() {
            string inUse = CheckCollectionConstraints();
            if (inUse.Trim().Length > 0) return new Result(1, ResultSeverity.Error, inUse);
            return base.Delete();
        }

        /// <summary>The type of the code (compared without case) in the application type; null when none.</summary>
        internal static InspectionType Find(int applicationTypeKey, string code) {
            if (applicationTypeKey <= 1 || code == null || code.Trim().Length == 0) return null;
            var types = new InspectionTypeCollection { ApplicationType = applicationTypeKey };
            types.Load();
            foreach (InspectionType type in types)
                if (string.Equals(type.Code.Trim(), code.Trim(), StringComparison.OrdinalIgnoreCase)) return type;
            return null;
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
