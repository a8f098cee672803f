using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface IUseApplication : IComponent {
        int UseApplicationKey { get; set; }
        IApplicationType ApplicationType { get; }
    }

    public interface IUseApplicationCollection : IComponentCollection {
        /// <summary>The application type key the applications are filtered by.</summary>
        int ApplicationType { get; set; }
    }

    /// <summary>A permit application (runtime data, kept by the application module; here only what the
    /// setup needs: an application type in use cannot be deleted).</summary>
    public class UseApplication : Component, IUseApplication {
        private IApplicationType m_ApplicationType;

        public UseApplication() : base("UseApplicationKey") { }

        public int UseApplicationKey { get; set; }
        public IApplicationType ApplicationType { get { return Ref(ref m_ApplicationType); } set { m_ApplicationType = value; } }
    }

    public class UseApplicationCollection : ComponentCollection<IUseApplication>, IUseApplicationCollection {
        public UseApplicationCollection() : base("ApplicationType") { }

        public int ApplicationType { get; set; }
    }
}
