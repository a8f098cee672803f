/*
 * Defines the review detail type component and its collection, the review counterpart of the
 * inspection detail type. ReviewDetailType adds to CheckTypeDetail a key mapped to its own
 * database column, the review type it belongs to, and the OwnType and Kind overrides. These
 * overrides expose the review type and the kind name "Review" to the shared base. The collection
 * is filtered by one review type key.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Use {

    /// <summary>A detail page of reviews of a review type.</summary>
    public interface IReviewDetailType : IComponent {
        int ReviewDetailTypeKey { get; set; }
        string Description { get; set; }
        /// <summary>"Namespace.Class" of the detail page.</summary>
        string ClassName { get; set; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }
        IReviewType ReviewType { get; set; }
        IEventHandler AddOnConditionFormula { get; set; }
        Welririx.Core.AccessControl.IAccessItem AccessItem { get; set; }
    }

    public interface IReviewDetailTypeCollection : IComponentCollection { }

    public class ReviewDetailType : CheckTypeDetail, IReviewDetailType {
        private IReviewType m_ReviewType;

        public ReviewDetailType() : base("ReviewDetailTypeKey") { }

        [DBColumn("APUSEREVDTLTYPEKEY")]
        public int ReviewDetailTypeKey { get; set; }
        public IReviewType ReviewType { get { return Ref(ref m_ReviewType); } set { m_ReviewType = value; } }

        /// <summary>
        /// Both casts must succeed: a stored review type that is not an ApplicationCheckType, or a
        /// value assigned here that is not an IReviewType, throws InvalidCastException.
        /// </summary>
        protected override ApplicationCheckType OwnType { get { return (ApplicationCheckType)ReviewType; } set { ReviewType = (IReviewType)value; } }

        protected override string Kind { get { return "Review"; } }
    }

    public class ReviewDetailTypeCollection : ComponentCollection<IReviewDetailType>, IReviewDetailTypeCollection {
        /// <summary>
        /// ReviewType.ReviewDetailTypes sets the ReviewType filter below to the owning review
        /// type's key, and the name passed here matches that property.
        /// </summary>
        public ReviewDetailTypeCollection() : base("ReviewType") { }

        /// <summary>The review type key the items are filtered by (IReviewType.ReviewDetailTypes).</summary>
        public int ReviewType { get; set; }
    }
}
