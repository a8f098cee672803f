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
    public class ReviewResultGroupLink : Component, IReviewResultGroupLink {
        private IFilterGroup m_FilterGroup;
        private IReviewResult m_ReviewResult;

        public ReviewResultGroupLink() : base("ReviewResultGroupLinkKey", "FilterGroup", "ReviewResult") { }

        public int ReviewResultGroupLinkKey { get; set; }
        public IFilterGroup FilterGroup { get { return Ref(ref m_FilterGroup); } set { m_FilterGroup = value; } }
        public IReviewResult ReviewResult { get { return Ref(ref m_ReviewResult); } set { m_ReviewResult = value; } }

        /// <summary>Finds the link by its group and ReviewResult (NoDataFound unless both are known).</summary>
        public override Result LoadByID() {
            return FilterLinks.HasKey(FilterGroup) && FilterLinks.HasKey(ReviewResult) ? base.LoadByID() : Result.NoDataFound;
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
            return FilterLinks.Check(TableName, ownKey, FilterGroup, CDRFilterCodeGroupType.RR, "ReviewResult", ReviewResult, "Invalid review result.");
        }
    }

    public class ReviewResultGroupLinkCollection : ComponentCollection<IReviewResultGroupLink>, IReviewResultGroupLinkCollection {
        public ReviewResultGroupLinkCollection() : base("FilterGroup") { }

        public int FilterGroup { get; set; }
    }
}
