using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    /// <summary>A review type an at-cost fee type is charged for (an item of IFeeType.ReviewTypes).</summary>
    public interface IFeeReviewTypeLink : IComponent {
        IReviewType ReviewType { get; set; }
    }

    /// <summary>The review type links of a fee type.</summary>
    public interface IFeeReviewTypeLinkCollection : IComponentCollection { }

    /// <summary>Saved with its fee type, which gives it its key (FeeType); natural ID: fee type and review type.</summary>
    public class FeeReviewTypeLink : Component, IFeeReviewTypeLink {
        private IFeeType m_FeeType;
        private IReviewType m_ReviewType;

        public FeeReviewTypeLink() : base("FeeReviewTypeLinkKey", "FeeType", "ReviewType") { }

        public int FeeReviewTypeLinkKey { get; set; }
        public IFeeType FeeType { get { return Ref(ref m_FeeType); } set { m_FeeType = value; } }
        public IReviewType ReviewType { get { return Ref(ref m_ReviewType); } set { m_ReviewType = value; } }
    }

    public class FeeReviewTypeLinkCollection : ComponentCollection<IFeeReviewTypeLink>, IFeeReviewTypeLinkCollection {
        public FeeReviewTypeLinkCollection() : base("FeeType") { }

        /// <summary>The fee type key the items are filtered by.</summary>
        public int FeeType { get; set; }
    }
}
