using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface IConditionType : IComponent, IComponentCode {
        int ConditionTypeKey { get; set; }
        string Description { get; set; }
        DateTime ExpireDate { get; set; }
        IApplicationType ApplicationType { get; set; }
        IApplicationProcessState AddOnProcessState { get; set; }
        IEventHandler AddOnConditionFormula { get; set; }
        Result ValidateConditionType();
    }

    public interface IConditionTypeCollection : IComponentCollection {
        /// <summary>The application type key the items are filtered by.</summary>
        int ApplicationType { get; set; }
        /// <summary>The add-on milestone key the items are filtered by (1: application-type level only).</summary>
        int AddOnProcessState { get; set; }
    }

    /// <summary>A condition type of an application type (natural ID: application type and code).</summary>
    public class ConditionType : Component, IConditionType {
        private string m_Code, m_Description;
        private IApplicationType m_ApplicationType;
        private IApplicationProcessState m_AddOnProcessState;
        private IEventHandler m_AddOnConditionFormula;

        public ConditionType() : base("ConditionTypeKey", "ApplicationType", "Code") { }

        public int ConditionTypeKey { get; set; }
        public string Code { get { return m_Code ?? ""; } set { m_Code = value; } }
        public string Description { get { return m_Description ?? ""; } set { m_Description = value; } }
        public DateTime ExpireDate { get; set; }
        public IApplicationType ApplicationType { get { return Ref(ref m_ApplicationType); } set { m_ApplicationType = value; } }
        public IApplicationProcessState AddOnProcessState { get { return Ref(ref m_AddOnProcessState); } set { m_AddOnProcessState = value; } }
        public IEventHandler AddOnConditionFormula { get { return Ref(ref m_AddOnConditionFormula); } set { m_AddOnConditionFormula = value; } }

        /// <summary>Finds the effective type of this Code in this ApplicationType and takes its key:
        /// NoDataFound when there is none or it has expired.</summary>
        public Result ValidateConditionType() {
            ConditionType found = Find(ApplicationType.ApplicationTypeKey, Code);
            if (found == null || !found.IsEffective) return Result.NoDataFound;
            ConditionTypeKey = found.ConditionTypeKey;
            return Result.Success;
        }

        /// <summary>Refuses a type without a code and a second type of the same code in the application type.</summary>
        public override Result Add() {
            if (Code.Trim().Length == 0) return new Result(1, ResultSeverity.Error, "A condition type needs a code.");
            if (Find(ApplicationType.ApplicationTypeKey, Code) != null)
                return new Result(1, ResultSeverity.Error, "Condition type " + Code + " with Application type " + ApplicationType.ApplicationType + " already exists.");
            return base.Add();
        }

        public override Result Update() {
            if (Code.Trim().Length == 0) return new Result(1, ResultSeverity.Error, "A condition type needs a code.");
            ConditionType other = Find(ApplicationType.ApplicationTypeKey, Code);
            if (other != null && other.ConditionTypeKey != ConditionTypeKey) return new Result(1, ResultSeverity.Error, "Condition Type already exists");
            return base.Update();
        }

        /// <summary>Refused while conditions of applications or milestone status checks use the type.</summary>
        public override Result Delete() {
            var users = new List<string>();
            if (References.Exist("Welririx.CDR.Use.Condition", "ConditionType", ConditionTypeKey)) users.Add("conditions");
            if (References.Exist("Welririx.CDR.Use.ProcessStateConditionStatusCheck", "ConditionType", ConditionTypeKey)) users.Add("milestone status checks");
            if (users.Count > 0) return new Result(1, ResultSeverity.Error, References.Message("Condition type " + Code, users));
            return base.Delete();
        }

        /// <summary>The type of the code (compared without case) in the application type; null when none.</summary>
        internal static ConditionType Find(int applicationTypeKey, string code) {
            if (applicationTypeKey <= 1 || code == null || code.Trim().Length == 0) return null;
            var types = new ConditionTypeCollection { ApplicationType = applicationTypeKey };
            types.Load();
            foreach (ConditionType type in types)
                if (string.Equals(type.Code.Trim(), code.Trim(), StringComparison.OrdinalIgnoreCase)) return type;
            return null;
        }
    }

    public class ConditionTypeCollection : ComponentCollection<IConditionType>, IConditionTypeCollection {
        public ConditionTypeCollection() : base("ApplicationType", "AddOnProcessState") { }

        public int ApplicationType { get; set; }
        public int AddOnProcessState { get; set; }
    }
}
