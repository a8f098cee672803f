using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface IReviewResult : IComponent, IComponentCode {
        string Description { get; set; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }
    }

    /// <summary>A review result code (filter code of review-result groups).</summary>
    public class ReviewResult : FilterCode, IReviewResult {
        public ReviewResult() : base("ReviewResultKey", "Review result", typeof(ReviewResultGroupLink), "ReviewResult") { }

        public int ReviewResultKey { get; set; }
    }

    /// <summary>The review results the filter-code popup lists.</summary>
    public class ReviewResultCollection : FilterCodeCollection<IReviewResult> { }
}
