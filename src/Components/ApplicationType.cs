using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface IApplicationType : IComponent {
        int ApplicationTypeKey { get; set; }
        /// <summary>The application type's code (its natural ID).</summary>
        string ApplicationType { get; set; }
        string Description { get; set; }
        IInspectionTypeCollection InspectionTypes { get; }
    }

    public interface IApplicationTypeCollection : IComponentCollection { }

    /// <summary>An application type: the root of the permit setup.</summary>
    public class ApplicationType : Component, IApplicationType {
        public ApplicationType() : base("ApplicationTypeKey", "Name") { }

        public int ApplicationTypeKey { get; set; }

        /// <summary>The code; a class cannot hold a member of its own name, so IApplicationType.ApplicationType maps here.</summary>
        public string Name { get; set; }

        string IApplicationType.ApplicationType { get { return Name; } set { Name = value; } }

        public string Description { get; set; }

        public IInspectionTypeCollection InspectionTypes {
            get { return Child<IInspectionTypeCollection>("InspectionTypes", c => c.ApplicationType = ApplicationTypeKey); }
        }
    }

    public class ApplicationTypeCollection : ComponentCollection<IApplicationType>, IApplicationTypeCollection { }
}
