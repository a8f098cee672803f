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
    public class ReviewTypeGroupLink : Component, IReviewTypeGroupLink {
        private IFilterGroup m_FilterGroup;
        private IReviewType m_ReviewType;

        public ReviewTypeGroupLink() : base("ReviewTypeGroupLinkKey", "FilterGroup", "ReviewType") { }

        public int ReviewTypeGroupLinkKey { get; set; }
        public IFilterGroup FilterGroup { get { return Ref(ref m_FilterGroup); } set { m_FilterGroup = value; } }
        public IReviewType ReviewType { get { return Ref(ref m_ReviewType); } set { m_ReviewType = value; } }

        /// <summary>Finds the link by its group and ReviewType (NoDataFound unless both are known).</summary>
        public override Result LoadByID() {
            return FilterLinks.HasKey(FilterGroup) && FilterLinks.HasKey(ReviewType) ? base.LoadByID() : Result.NoDataFound;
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
            return FilterLinks.Check(TableName, ownKey, FilterGroup, CDRFilterCodeGroupType.RR, "ReviewType", ReviewType, "Invalid review type.");
        }
    }

    public class ReviewTypeGroupLinkCollection : ComponentCollection<IReviewTypeGroupLink>, IReviewTypeGroupLinkCollection {
        public ReviewTypeGroupLinkCollection() : base("FilterGroup") { }

        public int FilterGroup { get; set; }
    }
}
