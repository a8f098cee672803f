/*
 * Defines the code violation group component and its interface, keyed by an int surrogate key and
 * carrying a code string.
 */
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    /// <summary>A group of code violations (natural ID: code).</summary>
    public interface ICodeViolationGroup : IComponent, IComponentCode { }

    public class CodeViolationGroup : Component, ICodeViolationGroup {
        private string m_Code;

        public CodeViolationGroup() : base("CodeViolationGroupKey", "Code") { }

        public int CodeViolationGroupKey { get; set; }
        /// <summary>
        /// A code that was never set, or was set to null, reads back as an empty string.
        /// </summary>
        public string Code { get { return m_Code ?? ""; } set { m_Code = value; } }
    }
}
