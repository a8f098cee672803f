using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    /// <summary>A detail page of inspections of an inspection type.</summary>
    public interface IInspectionDetailType : IComponent {
        int InspectionDetailTypeKey { get; set; }
        string Description { get; set; }
        /// <summary>"Namespace.Class" of the detail page.</summary>
        string ClassName { get; set; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }
        IInspectionType InspectionType { get; set; }
        IEventHandler AddOnConditionFormula { get; set; }
        Welririx.Core.AccessControl.IAccessItem AccessItem { get; set; }
    }

    public interface IInspectionDetailTypeCollection : IComponentCollection { }

    public class InspectionDetailType : Component, IInspectionDetailType {
        private string m_Description, m_ClassName;
        private IInspectionType m_InspectionType;
        private IEventHandler m_AddOnConditionFormula;
        private Welririx.Core.AccessControl.IAccessItem m_AccessItem;

        public InspectionDetailType() : base("InspectionDetailTypeKey") { }

        public int InspectionDetailTypeKey { get; set; }
        public string Description { get { return m_Description ?? ""; } set { m_Description = value; } }
        public string ClassName { get { return m_ClassName ?? ""; } set { m_ClassName = value; } }
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpireDate { get; set; }
        public IInspectionType InspectionType { get { return Ref(ref m_InspectionType); } set { m_InspectionType = value; } }
        public IEventHandler AddOnConditionFormula { get { return Ref(ref m_AddOnConditionFormula); } set { m_AddOnConditionFormula = value; } }
        public Welririx.Core.AccessControl.IAccessItem AccessItem { get { return Ref(ref m_AccessItem); } set { m_AccessItem = value; } }
    }

    public class InspectionDetailTypeCollection : ComponentCollection<IInspectionDetailType>, IInspectionDetailTypeCollection {
        public InspectionDetailTypeCollection() : base("InspectionType") { }

        /// <summary>The inspection type key the items are filtered by (IInspectionType.InspectionDetailTypes).</summary>
        public int InspectionType { get; set; }
    }
}
