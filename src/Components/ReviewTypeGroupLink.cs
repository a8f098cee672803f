using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface IReviewTypeGroupLink : IComponent {
        IFilterGroup FilterGroup { get; set; }
        IReviewType ReviewType { get; set; }
    }

    public interface IReviewTypeGroupLinkCollection : IComponentCollection {
        /// <summary>The filter group key the links are filtered by.</summary>
        int FilterGroup { get; set; }
    }

    /// <summary>A review type in a review-result group (RR). Unique per group.</summary>
    public class ReviewTypeGroupLink : FilterGroupLink<IReviewType>, IReviewTypeGroupLink {
        public ReviewTypeGroupLink() : base("ReviewTypeGroupLinkKey", "ReviewType", CDRFilterCodeGroupType.RR, "Invalid review type.") { }

        public int ReviewTypeGroupLinkKey { get; set; }
        public IReviewType ReviewType { get { return Item; } set { Item = value; } }
    }

    public class ReviewTypeGroupLinkCollection : FilterGroupLinkCollection<IReviewTypeGroupLink>, IReviewTypeGroupLinkCollection { }
}
