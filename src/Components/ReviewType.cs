/*
 * Models a review type of an application type and the collection that lists review types by
 * application type key and add-on milestone key. ReviewType builds on ApplicationCheckType, adding
 * its key, an assignment group formula, and two child collections: its detail types, created with
 * a filter on this type's key, and its filter group links. ValidateReviewType and
 * CheckCollectionConstraints forward to the base Validate and UsedBy. The overrides TypesOf and
 * ListUsers give the base the review types of an application type and the names of the records
 * that still refer to a review type.
 */
using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface IReviewType : IComponent, IComponentCode {
        int ReviewTypeKey { get; set; }
        string Description { get; set; }
        DateTime ExpireDate { get; set; }
        IApplicationType ApplicationType { get; set; }
        IApplicationProcessState AddOnProcessState { get; set; }
        IEventHandler AddOnConditionFormula { get; set; }
        IEventHandler AssignmentGroupFormula { get; set; }
        IReviewDetailTypeCollection ReviewDetailTypes { get; }
        IReviewTypeGroupLinkCollection FilterGroupLinks { get; }
        Result ValidateReviewType();
        string CheckCollectionConstraints();
    }

    public interface IReviewTypeCollection : IComponentCollection {
        /// <summary>The application type key the items are filtered by.</summary>
        int ApplicationType { get; set; }
        /// <summary>The add-on milestone key the items are filtered by (1: application-type level only).</summary>
        int AddOnProcessState { get; set; }
    }

    /// <summary>A review type of an application type (natural ID: application type and code).</summary>
    public class ReviewType : ApplicationCheckType, IReviewType {
        private IEventHandler m_AssignmentGroupFormula;

        public ReviewType() : base("ReviewTypeKey", "Review") { }

        public int ReviewTypeKey { get; set; }
        public IEventHandler AssignmentGroupFormula { get { return Ref(ref m_AssignmentGroupFormula); } set { m_AssignmentGroupFormula = value; } }

        public IReviewDetailTypeCollection ReviewDetailTypes {
            // Child receives an initializer that casts the collection to
            // ReviewDetailTypeCollection and sets its ReviewType filter to this type's key. A
            // collection of another class makes the cast throw InvalidCastException.
            get { return Child<IReviewDetailTypeCollection>("ReviewDetailTypes", c => ((ReviewDetailTypeCollection)c).ReviewType = ReviewTypeKey); }
        }

        /// <summary>The review-result filter groups this type is linked to (loaded by this type's key).</summary>
        public IReviewTypeGroupLinkCollection FilterGroupLinks {
            get { return FilterGroupLinksBy<IReviewTypeGroupLinkCollection>("ReviewTypeGroupLink.ReviewType.ReviewTypeKey"); }
        }

        public Result ValidateReviewType() { return Validate(); }

        /// <summary>
        /// Returns UsedBy's string rather than a Result.
        /// </summary>
        public string CheckCollectionConstraints() { return UsedBy(); }

        protected override IComponentCollection TypesOf(int applicationTypeKey) {
            // Only ApplicationType is set, so AddOnProcessState keeps the int default of 0.
            return new ReviewTypeCollection { ApplicationType = applicationTypeKey };
        }

        /// <summary>
        /// Each check adds one label when any record of the named class holds this key in its
        /// ReviewType property, and labels are added in this fixed order. For example, a key used
        /// only by a fee link and a detail type gives "at-cost fee types", then "review detail
        /// types". Two classes are named by literal strings rather than typeof, so the compiler
        /// does not follow renames of those classes.
        /// </summary>
        protected override void ListUsers(List<string> users, int key) {
            if (References.Exist("Welririx.CDR.Use.ProcessStateReviewStatusCheck", "ReviewType", key)) users.Add("milestone status checks");
            if (References.Exist(typeof(FeeReviewTypeLink).FullName, "ReviewType", key)) users.Add("at-cost fee types");
            if (References.Exist(typeof(ReviewTypeCodeViolationGroup).FullName, "ReviewType", key)) users.Add("code violation groups");
            if (References.Exist(typeof(ReviewDetailType).FullName, "ReviewType", key)) users.Add("review detail types");
            if (References.Exist("Welririx.CDR.Use.ReviewTypeGroupLink", "ReviewType", key)) users.Add("review result filter groups");
        }
    }

    public class ReviewTypeCollection : ComponentCollection<IReviewType>, IReviewTypeCollection {
        public ReviewTypeCollection() : base("ApplicationType", "AddOnProcessState") { }

        public int ApplicationType { get; set; }
        public int AddOnProcessState { get; set; }
    }
}
