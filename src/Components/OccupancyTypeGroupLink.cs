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
    public class OccupancyTypeGroupLink : Component, IOccupancyTypeGroupLink {
        private IFilterGroup m_FilterGroup;
        private IOccupancyType m_OccupancyType;

        public OccupancyTypeGroupLink() : base("OccupancyTypeGroupLinkKey", "FilterGroup", "OccupancyType") { }

        public int OccupancyTypeGroupLinkKey { get; set; }
        public IFilterGroup FilterGroup { get { return Ref(ref m_FilterGroup); } set { m_FilterGroup = value; } }
        public IOccupancyType OccupancyType { get { return Ref(ref m_OccupancyType); } set { m_OccupancyType = value; } }

        /// <summary>Finds the link by its group and OccupancyType (NoDataFound unless both are known).</summary>
        public override Result LoadByID() {
            return FilterLinks.HasKey(FilterGroup) && FilterLinks.HasKey(OccupancyType) ? base.LoadByID() : Result.NoDataFound;
        }

        public override Result Add() {
            Result result = Check(0);
            return result.IsSuccess ? base.Add() : result;
        }

        public override Result Update() {
            Result result = Check(Key);
            return result.IsSuccess ? base.Update() : result;
        }

        /// <summary>The rules before a save; ownKey is the row itself (0 for a new row).</summary>
        private Result Check(int ownKey) {
            return FilterLinks.Check(TableName, ownKey, FilterGroup, CDRFilterCodeGroupType.WO, "OccupancyType", OccupancyType, "Invalid occupancy type.");
        }
    }

    public class OccupancyTypeGroupLinkCollection : ComponentCollection<IOccupancyTypeGroupLink>, IOccupancyTypeGroupLinkCollection {
        public OccupancyTypeGroupLinkCollection() : base("FilterGroup") { }

        public int FilterGroup { get; set; }
    }
}
