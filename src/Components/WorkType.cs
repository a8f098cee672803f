using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface IWorkType : IComponent, IComponentCode {
        string Description { get; set; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }
    }

    /// <summary>A work type code (filter code of work groups).</summary>
    public class WorkType : FilterCode, IWorkType {
        public WorkType() : base("WorkTypeKey", "Work type", typeof(WorkTypeGroupLink), "WorkType") { }

        public int WorkTypeKey { get; set; }
    }

    /// <summary>The work types the filter-code popup lists.</summary>
    public class WorkTypeCollection : FilterCodeCollection<IWorkType> { }
}
