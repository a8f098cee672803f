using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface IApplTypeGroupLink : IComponent {
        IFilterGroup FilterGroup { get; set; }
        IApplicationType ApplicationType { get; set; }
    }

    public interface IApplTypeGroupLinkCollection : IComponentCollection {
        /// <summary>The filter group key the links are filtered by.</summary>
        int FilterGroup { get; set; }
    }

    /// <summary>An application type in a work group (AW); on Add the type may be given by its code alone. Unique per group.</summary>
    public class ApplTypeGroupLink : FilterGroupLink<IApplicationType>, IApplTypeGroupLink {
        public ApplTypeGroupLink() : base("ApplTypeGroupLinkKey", "ApplicationType", CDRFilterCodeGroupType.AW, "Invalid application type.") { }

        public int ApplTypeGroupLinkKey { get; set; }
        public IApplicationType ApplicationType { get { return Item; } set { Item = value; } }
    }

    public class ApplTypeGroupLinkCollection : FilterGroupLinkCollection<IApplTypeGroupLink>, IApplTypeGroupLinkCollection { }
}
