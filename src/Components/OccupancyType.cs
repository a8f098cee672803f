using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface IOccupancyType : IComponent, IComponentCode {
        string Description { get; set; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }
    }

    /// <summary>An occupancy type code (filter code of occupancy groups).</summary>
    public class OccupancyType : FilterCode, IOccupancyType {
        public OccupancyType() : base("OccupancyTypeKey", "Occupancy type", typeof(OccupancyTypeGroupLink), "OccupancyType") { }

        public int OccupancyTypeKey { get; set; }
    }

    /// <summary>The occupancy types the filter-code popup lists.</summary>
    public class OccupancyTypeCollection : FilterCodeCollection<IOccupancyType> { }
}
