using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Use {

    /// <summary>A detail page of applications of an application type (or of one of its milestones).</summary>
    public interface IApplicationDetailType : IComponent {
        int ApplicationDetailTypeKey { get; set; }
        string Description { get; set; }
        /// <summary>"Namespace.Class" of the detail page.</summary>
        string ClassName { get; set; }
        string PagePath { get; set; }
        int DisplayOrder { get; set; }
        bool IsShownInStartApplication { get; set; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }
        IApplicationType ApplicationType { get; set; }
        IApplicationProcessState AddOnProcessState { get; set; }
        IEventHandler AddOnConditionFormula { get; set; }
        Welririx.Core.AccessControl.IAccessItem AccessItem { get; set; }
    }

    public interface IApplicationDetailTypeCollection : IComponentCollection {
        /// <summary>The application type key the items are filtered by.</summary>
        int ApplicationType { get; set; }
        /// <summary>The add-on milestone key the items are filtered by (1: application-type level only).</summary>
        int AddOnProcessState { get; set; }
    }

    /// <summary>
    /// An application detail type. Its add-on milestone is typed as a code and found within its
    /// application type (a blank one, or the code of the milestone it holds by key, keeps that one); its condition formula is
    /// typed as a display name and found by it unless the formula popup gave its key.
    /// </summary>
    public class ApplicationDetailType : CheckedComponent, IApplicationDetailType {
        private string m_Description, m_ClassName, m_PagePath;
        private IApplicationType m_ApplicationType;
        private IApplicationProcessState m_AddOnProcessState;
        private IEventHandler m_AddOnConditionFormula;
        private Welririx.Core.AccessControl.IAccessItem m_AccessItem;

        public ApplicationDetailType() : base("ApplicationDetailTypeKey") { }

        [DBColumn("APUSEAPPLDTLTYPEKEY")]
        public int ApplicationDetailTypeKey { get; set; }
        public string Description { get { return m_Description ?? ""; } set { m_Description = value; } }
        public string ClassName { get { return m_ClassName ?? ""; } set { m_ClassName = value; } }
        public string PagePath { get { return m_PagePath ?? ""; } set { m_PagePath = value; } }
        public int DisplayOrder { get; set; }
        public bool IsShownInStartApplication { get; set; }
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpireDate { get; set; }
        public IApplicationType ApplicationType { get { return Ref(ref m_ApplicationType); } set { m_ApplicationType = value; } }
        public IApplicationProcessState AddOnProcessState { get { return Ref(ref m_AddOnProcessState); } set { m_AddOnProcessState = value; } }
        public IEventHandler AddOnConditionFormula { get { return Ref(ref m_AddOnConditionFormula); } set { m_AddOnConditionFormula = value; } }
        [DBColumn("ACCESSID")]
        public Welririx.Core.AccessControl.IAccessItem AccessItem { get { return Ref(ref m_AccessItem); } set { m_AccessItem = value; } }

        protected override Result CheckBeforeSave(bool adding) {
            IApplicationProcessState held = AddOnProcessState;
            string code = held.Code.Trim();
            IApplicationProcessState same = held.ProcessStateKey > 1 ? References.Milestone(held.ApplicationType.ApplicationTypeKey, code) : null;
            // a milestone held by key under its own code stays (a cloned type's, until it is pointed at the copy)
            if (code.Length > 0 && (same == null || same.ProcessStateKey != held.ProcessStateKey)) {
                IApplicationProcessState state = References.Milestone(ApplicationType.ApplicationTypeKey, code);
                if (state == null) return new Result(1, ResultSeverity.Error, "Invalid milestone " + code + ".");
                AddOnProcessState = state;
            }
            return DetailTypeRules.Formula(AddOnConditionFormula);
        }
    }

    public class ApplicationDetailTypeCollection : ComponentCollection<IApplicationDetailType>, IApplicationDetailTypeCollection {
        public ApplicationDetailTypeCollection() : base("ApplicationType", "AddOnProcessState") { }

        public int ApplicationType { get; set; }
        public int AddOnProcessState { get; set; }
    }
}
