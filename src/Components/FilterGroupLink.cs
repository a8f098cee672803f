using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    /// <summary>An item (an application, work, occupancy, inspection or review type, an inspection or
    /// review result) listed in a filter group of one kind. Unique per group; before a save the group is
    /// checked and the item, when given by its code alone, is found by it.</summary>
    public abstract class FilterGroupLink<T> : CheckedComponent where T : class, IComponent {
        private IFilterGroup m_FilterGroup;
        private T m_Item;
        private readonly string m_itemProperty, m_invalidItem;
        private readonly CDRFilterCodeGroupType m_kind;

        /// <param name="keyProperty">the key property ("WorkTypeGroupLinkKey")</param>
        /// <param name="itemProperty">the property that holds the item ("WorkType")</param>
        /// <param name="kind">the kind of group the items are listed in</param>
        /// <param name="invalidItem">the message when the item is not found</param>
        protected FilterGroupLink(string keyProperty, string itemProperty, CDRFilterCodeGroupType kind, string invalidItem)
            : base(keyProperty, "FilterGroup", itemProperty) {
            m_itemProperty = itemProperty;
            m_kind = kind;
            m_invalidItem = invalidItem;
        }

        public IFilterGroup FilterGroup { get { return Ref(ref m_FilterGroup); } set { m_FilterGroup = value; } }

        /// <summary>The item, which the derived class shows under its own name.</summary>
        protected T Item { get { return Ref(ref m_Item); } set { m_Item = value; } }

        /// <summary>Finds the link by its group and item (NoDataFound unless both are known).</summary>
        public override Result LoadByID() {
            return FilterLinks.HasKey(FilterGroup) && FilterLinks.HasKey(Item) ? base.LoadByID() : Result.NoDataFound;
        }

        protected override Result CheckBeforeSave(bool adding) {
            return FilterLinks.Check(TableName, adding ? 0 : Key, FilterGroup, m_kind, m_itemProperty, Item, m_invalidItem);
        }
    }

    /// <summary>The links of one filter group (FilterGroup: its key).</summary>
    public abstract class FilterGroupLinkCollection<T> : ComponentCollection<T> where T : class, IComponent {
        protected FilterGroupLinkCollection() : base("FilterGroup") { }

        public int FilterGroup { get; set; }
    }
}
