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
    public class ReviewType : Component, IReviewType {
        private string m_Code, m_Description;
        private IApplicationType m_ApplicationType;
        private IApplicationProcessState m_AddOnProcessState;
        private IEventHandler m_AddOnConditionFormula, m_AssignmentGroupFormula;
        private IReviewTypeGroupLinkCollection m_FilterGroupLinks;
        private int m_FilterGroupLinksOwner;

        public ReviewType() : base("ReviewTypeKey", "ApplicationType", "Code") { }

        public int ReviewTypeKey { get; set; }
        public string Code { get { return m_Code ?? ""; } set { m_Code = value; } }
        public string Description { get { return m_Description ?? ""; } set { m_Description = value; } }
        public DateTime ExpireDate { get; set; }
        public IApplicationType ApplicationType { get { return Ref(ref m_ApplicationType); } set { m_ApplicationType = value; } }
        public IApplicationProcessState AddOnProcessState { get { return Ref(ref m_AddOnProcessState); } set { m_AddOnProcessState = value; } }
        public IEventHandler AddOnConditionFormula { get { return Ref(ref m_AddOnConditionFormula); } set { m_AddOnConditionFormula = value; } }
        public IEventHandler AssignmentGroupFormula { get { return Ref(ref m_AssignmentGroupFormula); } set { m_AssignmentGroupFormula = value; } }

        public IReviewDetailTypeCollection ReviewDetailTypes {
            get { return Child<IReviewDetailTypeCollection>("ReviewDetailTypes", c => ((ReviewDetailTypeCollection)c).ReviewType = ReviewTypeKey); }
        }

        /// <summary>The review-result filter groups this type is linked to (loaded by this type's key).</summary>
        public IReviewTypeGroupLinkCollection FilterGroupLinks {
            get {
                if (m_FilterGroupLinks == null || m_FilterGroupLinksOwner != ReviewTypeKey) {
                    m_FilterGroupLinks = ServerApplication.NewComponent<IReviewTypeGroupLinkCollection>();
                    m_FilterGroupLinksOwner = ReviewTypeKey;
                    if (m_FilterGroupLinks != null && ReviewTypeKey > 1)
                        m_FilterGroupLinks.Load(References.Where("ReviewTypeGroupLink.ReviewType.ReviewTypeKey", ReviewTypeKey));
                }
                return m_FilterGroupLinks;
            }
        }

        /// <summary>Finds the effective type of this Code in this ApplicationType and takes its key:
        /// NoDataFound when there is none or it has expired.</summary>
        public Result ValidateReviewType() {
            ReviewType found = Find(ApplicationType.ApplicationTypeKey, Code);
            if (found == null || !found.IsEffective) return Result.NoDataFound;
            ReviewTypeKey = found.ReviewTypeKey;
            return Result.Success;
        }

        /// <summary>Why this type cannot be deleted (the records that use it); "" when it can.</summary>
        public string CheckCollectionConstraints() {
            var users = new List<string>();
            int key = ReviewTypeKey;
            if (References.Exist("Welririx.CDR.Use.ProcessStateReviewStatusCheck", "ReviewType", key)) users.Add("milestone status checks");
            if (References.Exist(typeof(FeeReviewTypeLink).FullName, "ReviewType", key)) users.Add("at-cost fee types");
            if (References.Exist(typeof(ReviewTypeCodeViolationGroup).FullName, "ReviewType", key)) users.Add("code violation groups");
            if (References.Exist(typeof(ReviewDetailType).FullName, "ReviewType", key)) users.Add("review detail types");
            if (References.Exist("Welririx.CDR.Use.ReviewTypeGroupLink", "ReviewType", key)) users.Add("review result filter groups");
            return References.Message("Review type " + Code, users);
        }

        /// <summary>Refuses a type without a code and a second type of the same code in the application type.</summary>
        public override Result Add() {
            if (Code.Trim().Length == 0) return new Result(1, ResultSeverity.Error, "A review type needs a code.");
            if (Find(ApplicationType.ApplicationTypeKey, Code) != null)
                return new Result(1, ResultSeverity.Error, "Review type " + Code + " with Application type " + ApplicationType.ApplicationType + " already exists.");
            return base.Add();
        }

        public override Result Update() {
            if (Code.Trim().Length == 0) return new Result(1, ResultSeverity.Error, "A review type needs a code.");
            ReviewType other = Find(ApplicationType.ApplicationTypeKey, Code);
            if (other != null && other.ReviewTypeKey != ReviewTypeKey) return new Result(1, ResultSeverity.Error, "Review Type already exists");
            return base.Update();
        }

        /// <summary>Refused while other records use the type (see CheckCollectionConstraints).</summary>
        public override Result Delete() {
            string inUse = CheckCollectionConstraints();
            if (inUse.Trim().Length > 0) return new Result(1, ResultSeverity.Error, inUse);
            return base.Delete();
        }

        /// <summary>The type of the code (compared without case) in the application type; null when none.</summary>
        internal static ReviewType Find(int applicationTypeKey, string code) {
            if (applicationTypeKey <= 1 || code == null || code.Trim().Length == 0) return null;
            var types = new ReviewTypeCollection { ApplicationType = applicationTypeKey };
            types.Load();
            foreach (ReviewType type in types)
                if (string.Equals(type.Code.Trim(), code.Trim(), StringComparison.OrdinalIgnoreCase)) return type;
            return null;
        }
    }

    public class ReviewTypeCollection : ComponentCollection<IReviewType>, IReviewTypeCollection {
        public ReviewTypeCollection() : base("ApplicationType", "AddOnProcessState") { }

        public int ApplicationType { get; set; }
        public int AddOnProcessState { get; set; }
    }
}
