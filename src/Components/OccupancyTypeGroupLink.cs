using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface IOccupancyTypeGroupLink : IComponent {
        IFilterGroup FilterGroup { get; set; }
        IOccupancyType OccupancyType { get; set; }
    }

    public interface IOccupancyTypeGroupLinkCollection : IComponentCollection {
        /// <summary>The filter group key the links are filtered by.</summary>
        int FilterGroup { get; set; }
    }

    /// <summary>An occupancy type in an occupancy group (WO); the occupancy type may be given by its code alone. Unique per group.</summary>
    public class OccupancyTypeGroupLink : FilterGroupLink<IOccupancyType>, IOccupancyTypeGroupLink {
        public OccupancyTypeGroupLink() : base("OccupancyTypeGroupLinkKey", "OccupancyType", CDRFilterCodeGroupType.WO, "Invalid occupancy type.") { }

        public int OccupancyTypeGroupLinkKey { get; set; }
        public IOccupancyType OccupancyType { get { return Item; } set { Item = value; } }
    }

    public class OccupancyTypeGroupLinkCollection : FilterGroupLinkCollection<IOccupancyTypeGroupLink>, IOccupancyTypeGroupLinkCollection { }
}
