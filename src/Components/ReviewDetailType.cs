using System;
using Welririx.Core;
using Welririx.Core.Business;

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

    public class ReviewDetailType : Component, IReviewDetailType {
        private string m_Description, m_ClassName;
        private IReviewType m_ReviewType;
        private IEventHandler m_AddOnConditionFormula;
        private Welririx.Core.AccessControl.IAccessItem m_AccessItem;

        public ReviewDetailType() : base("ReviewDetailTypeKey") { }

        public int ReviewDetailTypeKey { get; set; }
        public string Description { get { return m_Description ?? ""; } set { m_Description = value; } }
        public string ClassName { get { return m_ClassName ?? ""; } set { m_ClassName = value; } }
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpireDate { get; set; }
        public IReviewType ReviewType { get { return Ref(ref m_ReviewType); } set { m_ReviewType = value; } }
        public IEventHandler AddOnConditionFormula { get { return Ref(ref m_AddOnConditionFormula); } set { m_AddOnConditionFormula = value; } }
        public Welririx.Core.AccessControl.IAccessItem AccessItem { get { return Ref(ref m_AccessItem); } set { m_AccessItem = value; } }
    }

    public class ReviewDetailTypeCollection : ComponentCollection<IReviewDetailType>, IReviewDetailTypeCollection {
        public ReviewDetailTypeCollection() : base("ReviewType") { }

        /// <summary>The review type key the items are filtered by (IReviewType.ReviewDetailTypes).</summary>
        public int ReviewType { get; set; }
    }
}
