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
    public class ConditionType : ApplicationCheckType, IConditionType {
        public ConditionType() : base("ConditionTypeKey", "Condition") { }

        public int ConditionTypeKey { get; set; }

        public Result ValidateConditionType() { return Validate(); }

        protected override IComponentCollection TypesOf(int applicationTypeKey) {
            return new ConditionTypeCollection { ApplicationType = applicationTypeKey };
        }

        /// <summary>Conditions of applications and milestone status checks use the type.</summary>
        protected override void ListUsers(List<string> users, int key) {
            if (References.Exist("Welririx.CDR.Use.Condition", "ConditionType", key)) users.Add("conditions");
            if (References.Exist("Welririx.CDR.Use.ProcessStateConditionStatusCheck", "ConditionType", key)) users.Add("milestone status checks");
        }
    }

    public class ConditionTypeCollection : ComponentCollection<IConditionType>, IConditionTypeCollection {
        public ConditionTypeCollection() : base("ApplicationType", "AddOnProcessState") { }

        public int ApplicationType { get; set; }
        public int AddOnProcessState { get; set; }
    }
}
