/*
 * Links a review type to a code violation group. The generic base does the work (finding the group
 * by its code, loading, and refusing duplicates), and this class only passes in its names. The
 * collection keeps the links whose review type belongs to a given application type.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    /// <summary>An review type in a code violation group (natural ID: review type and group code).</summary>
    public interface IReviewTypeCodeViolationGroup : IComponent {
        int ReviewTypeCodeViolationGroupKey { get; set; }
        IReviewType ReviewType { get; set; }
        /// <summary>
        /// CodeViolationGroup and both dates are implemented by TypeCodeViolationGroup.
        /// </summary>
        ICodeViolationGroup CodeViolationGroup { get; set; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }
    }

    public interface IReviewTypeCodeViolationGroupCollection : IComponentCollection {
        /// <summary>Loads the links of the review types of an application type.</summary>
        Result LoadByAppType(int appTypeKey);
    }

    public class ReviewTypeCodeViolationGroup : TypeCodeViolationGroup<IReviewType>, IReviewTypeCodeViolationGroup {
        public ReviewTypeCodeViolationGroup() : base("ReviewTypeCodeViolationGroupKey", "ReviewType", "Review") { }

        public int ReviewTypeCodeViolationGroupKey { get; set; }
        /// <summary>
        /// Maps onto the base's LinkedType, so the key lookup and duplicate check see this review
        /// type.
        /// </summary>
        public IReviewType ReviewType { get { return LinkedType; } set { LinkedType = value; } }
    }

    public class ReviewTypeCodeViolationGroupCollection : TypeCodeViolationGroupCollection<IReviewTypeCodeViolationGroup>, IReviewTypeCodeViolationGroupCollection {
        /// <summary>
        /// LoadByAppType removes each loaded link whose review type's application type key differs
        /// from the one requested.
        /// </summary>
        protected override IApplicationType ApplicationTypeOf(IReviewTypeCodeViolationGroup link) { return link.ReviewType.ApplicationType; }
    }
}
