/*
 * Links an inspection type to an inspection-result filter group (group kind IR); the class adds
 * only its own key and a typed name for the linked item to the FilterGroupLink base.
 */
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface IInspectionTypeGroupLink : IComponent {
        IFilterGroup FilterGroup { get; set; }
        IInspectionType InspectionType { get; set; }
    }

    public interface IInspectionTypeGroupLinkCollection : IComponentCollection {
        /// <summary>The filter group key the links are filtered by.</summary>
        int FilterGroup { get; set; }
    }

    /// <summary>An inspection type in an inspection-result group (IR). Unique per group.</summary>
    public class InspectionTypeGroupLink : FilterGroupLink<IInspectionType>, IInspectionTypeGroupLink {
        /// <summary>
        /// The group kind is IR, the same kind InspectionResultGroupLink uses.
        /// </summary>
        public InspectionTypeGroupLink() : base("InspectionTypeGroupLinkKey", "InspectionType", CDRFilterCodeGroupType.IR, "Invalid Inspection type.") { }

        public int InspectionTypeGroupLinkKey { get; set; }
        /// <summary>
        /// Reads and writes the base's Item, so this property and Item always hold the same
        /// inspection type.
        /// </summary>
        public IInspectionType InspectionType { get { return Item; } set { Item = value; } }
    }

    public class InspectionTypeGroupLinkCollection : FilterGroupLinkCollection<IInspectionTypeGroupLink>, IInspectionTypeGroupLinkCollection { }
}
