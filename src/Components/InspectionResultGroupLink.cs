using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface IInspectionResultGroupLink : IComponent {
        IFilterGroup FilterGroup { get; set; }
        IInspectionResult InspectionResult { get; set; }
    }

    public interface IInspectionResultGroupLinkCollection : IComponentCollection {
        /// <summary>The filter group key the links are filtered by.</summary>
        int FilterGroup { get; set; }
    }

    /// <summary>An inspection result in an inspection-result group (IR); the result may be given by its code alone. Unique per group.</summary>
    public class InspectionResultGroupLink : FilterGroupLink<IInspectionResult>, IInspectionResultGroupLink {
        public InspectionResultGroupLink() : base("InspectionResultGroupLinkKey", "InspectionResult", CDRFilterCodeGroupType.IR, "Invalid inspection result.") { }

        public int InspectionResultGroupLinkKey { get; set; }
        public IInspectionResult InspectionResult { get { return Item; } set { Item = value; } }
    }

    public class InspectionResultGroupLinkCollection : FilterGroupLinkCollection<IInspectionResultGroupLink>, IInspectionResultGroupLinkCollection { }
}
