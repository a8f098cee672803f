using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface IReviewResultGroupLink : IComponent {
        IFilterGroup FilterGroup { get; set; }
        IReviewResult ReviewResult { get; set; }
    }

    public interface IReviewResultGroupLinkCollection : IComponentCollection {
        /// <summary>The filter group key the links are filtered by.</summary>
        int FilterGroup { get; set; }
    }

    /// <summary>A review result in a review-result group (RR); the result may be given by its code alone. Unique per group.</summary>
    public class ReviewResultGroupLink : FilterGroupLink<IReviewResult>, IReviewResultGroupLink {
        public ReviewResultGroupLink() : base("ReviewResultGroupLinkKey", "ReviewResult", CDRFilterCodeGroupType.RR, "Invalid review result.") { }

        public int ReviewResultGroupLinkKey { get; set; }
        public IReviewResult ReviewResult { get { return Item; } set { Item = value; } }
    }

    public class ReviewResultGroupLinkCollection : FilterGroupLinkCollection<IReviewResultGroupLink>, IReviewResultGroupLinkCollection { }
}
