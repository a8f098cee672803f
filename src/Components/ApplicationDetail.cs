using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    /// <summary>The detail data of an application (the business object of the application detail pages).</summary>
    public interface IApplicationDetail : IComponent { }

    public class ApplicationDetail : Component, IApplicationDetail {
        public ApplicationDetail() : base("ApplicationDetailKey") { }

        public int ApplicationDetailKey { get; set; }
    }
}
