using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface IStatusCode : IComponent, IComponentCode {
        string Description { get; set; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }
    }

    /// <summary>An application status code of the Use module (natural ID: the code). Application types
    /// choose theirs through status code links.</summary>
    public class StatusCode : Component, IStatusCode {
        private string m_Code;
        private string m_Description;

        public StatusCode() : base("StatusCodeKey", "Code") { }

        public int StatusCodeKey { get; set; }
        public string Code { get { return m_Code ?? ""; } set { m_Code = value; } }
        public string Description { get { return m_Description ?? ""; } set { m_Description = value; } }
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpireDate { get; set; }
    }

    /// <summary>The stored status codes (for the links of a new application type).</summary>
    public class StatusCodeCollection : ComponentCollection<IStatusCode> { }
}
