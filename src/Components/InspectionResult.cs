using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface IInspectionResult : IComponent, IComponentCode {
        string Description { get; set; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }
    }

    /// <summary>An inspection result code (filter code of inspection-result groups).</summary>
    public class InspectionResult : FilterCode, IInspectionResult {
        public InspectionResult() : base("InspectionResultKey", "Inspection result", typeof(InspectionResultGroupLink), "InspectionResult") { }

        public int InspectionResultKey { get; set; }
    }

    /// <summary>The inspection results the filter-code popup lists.</summary>
    public class InspectionResultCollection : FilterCodeCollection<IInspectionResult> { }
}
