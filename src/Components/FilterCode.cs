using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    /// <summary>A code of one of the filter-code tables (work, occupancy, inspection result and review
    /// result types). Its code is unique in the table; it cannot be deleted while a filter group lists it.</summary>
    public abstract class FilterCode : CheckedComponent {
        private readonly string m_what, m_linkProperty;
        private readonly Type m_linkType;

        /// <param name="keyProperty">the key property ("WorkTypeKey")</param>
        /// <param name="what">the code's kind in messages ("Work type")</param>
        /// <param name="linkType">the group link class that lists the codes, by its property linkProperty</param>
        protected FilterCode(string keyProperty, string what, Type linkType, string linkProperty) : base(keyProperty, "Code") {
            m_what = what;
            m_linkType = linkType;
            m_linkProperty = linkProperty;
        }

        public string Code { get; set; }
        public string Description { get; set; }
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpireDate { get; set; }

        /// <summary>The callers key the table by its code: with a code set, the row is found by it.</summary>
        public override Result LoadByKey() {
            return string.IsNullOrWhiteSpace(Code) ? base.LoadByKey() : LoadByID();
        }

        protected override Result CheckBeforeSave(bool adding) {
            return FilterLinks.CheckCode(TableName, adding ? 0 : Key, Code, m_what);
        }

        public override Result Delete() {
            string group;
            if (Key > 1 && FilterLinks.IsLinked(m_linkType.FullName, m_linkProperty, Key, out group))
                return FilterLinks.Error(m_what + " " + Code + " is listed in filter group " + group + ". Remove it from the group first.");
            return base.Delete();
        }
    }

    /// <summary>The codes of a filter-code table the filter-code popup lists; FindByKey takes a code as well as a key.</summary>
    public abstract class FilterCodeCollection<T> : ComponentCollection<T>, IComponentCollection where T : class, IComponent {
        public new Result FindByKey(object key, ref IComponent found) {
            found = key is string ? FilterLinks.ByCode(this, (string)key) : null;
            return found != null ? Result.Success : base.FindByKey(key, ref found);
        }
    }
}
