using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface IInspectionType : IComponent, IComponentCode {
        int InspectionTypeKey { get; set; }
        string Description { get; set; }
        DateTime ExpireDate { get; set; }
        IApplicationType ApplicationType { get; set; }
    }

    public interface IInspectionTypeCollection : IComponentCollection {
        /// <summary>The application type key the items are filtered by.</summary>
        int ApplicationType { get; set; }
    }

    /// <summary>An inspection type of an application type (natural ID: application type and code).</summary>
    public class InspectionType : Component, IInspectionType {
        private IApplicationType m_ApplicationType;

        public InspectionType() : base("InspectionTypeKey", "ApplicationType", "Code") { }

        public int InspectionTypeKey { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public DateTime ExpireDate { get; set; }
        public IApplicationType ApplicationType { get { return Ref(ref m_ApplicationType); } set { m_ApplicationType = value; } }
    }

    public class InspectionTypeCollection : ComponentCollection<IInspectionType>, IInspectionTypeCollection {
        public InspectionTypeCollection() : base("ApplicationType") { }

        public int ApplicationType { get; set; }
    }
}
