using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface IWorkTypeGroupLink : IComponent {
        IFilterGroup FilterGroup { get; set; }
        IWorkType WorkType { get; set; }
    }

    public interface IWorkTypeGroupLinkCollection : IComponentCollection {
        /// <summary>The filter group key the links are filtered by.</summary>
        int FilterGroup { get; set; }
    }

    /// <summary>A work type in a work group (AW); the work type may be given by its code alone. Unique per group.</summary>
    public class WorkTypeGroupLink : FilterGroupLink<IWorkType>, IWorkTypeGroupLink {
        public WorkTypeGroupLink() : base("WorkTypeGroupLinkKey", "WorkType", CDRFilterCodeGroupType.AW, "Invalid work type.") { }

        public int WorkTypeGroupLinkKey { get; set; }
        public IWorkType WorkType { get { return Item; } set { Item = value; } }
    }

    public class WorkTypeGroupLinkCollection : FilterGroupLinkCollection<IWorkTypeGroupLink>, IWorkTypeGroupLinkCollection { }
}
