// Stand-in for the missing platform's access control (namespace Welririx.Core.AccessControl): access
// groups form a tree of names ("CDR/Use/Application Types/BLD"); each group holds the access item of
// the same name, whose AccessId is what rights are checked by. Kept in the store. Not the maker's code.
using System.Collections.Generic;
using System.Linq;
using Welririx.Core.Business;

namespace Welririx.Core.AccessControl {

    public interface IAccessGroup : IComponent {
        int AccessGroupKey { get; set; }
        string AccessGroupName { get; set; }
        IAccessGroup AccessGroupParent { get; set; }
        int SourceGroupKey { get; set; }
        bool Display { get; set; }
        Result addAccessGrp(ref int newKey);
        Result UpdateAccessGroup();
        Result DeleteAccessGrp(int groupKey);
    }

    public interface IAccessItem : IComponent {
        int AccessId { get; set; }
        string AccessName { get; set; }
        int AccessNameColumnLength { get; }
        IAccessGroup AccessGroup { get; set; }
    }

    public interface IAccessGroupCollection : IComponentCollection {
        Result CopyGroups(int sourceGroupKey, int targetGroupKey, ref int count);
    }

    /// <summary>The out forms of the calls (some callers write out, others ref).</summary>
    public static class AccessControlExtensions {
        public static Result addAccessGrp(this IAccessGroup group, out int newKey) {
            newKey = 0;
            return group.addAccessGrp(ref newKey);
        }

        public static Result CopyGroups(this IAccessGroupCollection groups, int sourceGroupKey, int targetGroupKey, out int count) {
            count = 0;
            return groups.CopyGroups(sourceGroupKey, targetGroupKey, ref count);
        }
    }

    public class AccessItem : Component, IAccessItem {
        private IAccessGroup m_AccessGroup;
        public AccessItem() : base("AccessId", "AccessGroup", "AccessName") { }
        public int AccessId { get; set; }
        public string AccessName { get; set; }
        public int AccessNameColumnLength { get { return 50; } }
        public IAccessGroup AccessGroup { get { return Ref(ref m_AccessGroup); } set { m_AccessGroup = value; } }
    }

    public class AccessGroup : Component, IAccessGroup {
        private IAccessGroup m_AccessGroupParent;
        public AccessGroup() : base("AccessGroupKey", "AccessGroupParent", "AccessGroupName") { }
        public int AccessGroupKey { get; set; }
        public string AccessGroupName { get; set; }
        public IAccessGroup AccessGroupParent { get { return Ref(ref m_AccessGroupParent); } set { m_AccessGroupParent = value; } }
        public int SourceGroupKey { get; set; }
        public bool Display { get; set; }

        /// <summary>Adds the group with its access item of the same name; gives the new item's access id.</summary>
        public Result addAccessGrp(ref int newKey) {
            if (string.IsNullOrEmpty(AccessGroupName)) return new Result(1, ResultSeverity.Error, "The access group has no name.");
            Result result = Add();
            var item = new AccessItem { AccessName = AccessGroupName, AccessGroup = this };
            if (result.IsSuccess) result += item.Add();
            newKey = item.AccessId;
            return result;
        }

        /// <summary>Renames the group (its item is renamed by the caller).</summary>
        public Result UpdateAccessGroup() { return Update(); }

        /// <summary>Deletes the group, the groups below it and their items.</summary>
        public Result DeleteAccessGrp(int groupKey) {
            var group = new AccessGroup { AccessGroupKey = groupKey };
            if (group.LoadByKey().IsNoDataFound) return Result.NoDataFound;
            Result result = Result.Success;
            foreach (AccessGroup child in Children(groupKey)) result += DeleteAccessGrp(child.AccessGroupKey);
            foreach (AccessItem item in Items(groupKey)) result += item.Delete();
            return result + group.Delete();
        }

        internal static IEnumerable<AccessGroup> Children(int parentKey) {
            var all = new AccessGroupCollection();
            all.Load();
            return all.Cast<AccessGroup>().Where(g => Converter.CastToInt(g.AccessGroupParent.PrimaryKey) == parentKey).ToList();
        }

        internal static IEnumerable<AccessItem> Items(int groupKey) {
            var all = new AccessItemCollection();
            all.Load();
            return all.Cast<AccessItem>().Where(i => Converter.CastToInt(i.AccessGroup.PrimaryKey) == groupKey).ToList();
        }

        /// <summary>The group at a path of names ("CDR/Use/Application Types"); null when any part is missing.</summary>
        internal static AccessGroup AtPath(IList<string> names) {
            AccessGroup current = null;
            foreach (string name in names) {
                var all = new AccessGroupCollection();
                all.Load();
                int parent = current == null ? 1 : current.AccessGroupKey;
                current = all.Cast<AccessGroup>().FirstOrDefault(g => g.AccessGroupName == name && System.Math.Max(1, Converter.CastToInt(g.AccessGroupParent.PrimaryKey)) == parent);
                if (current == null) return null;
            }
            return current;
        }
    }

    public class AccessItemCollection : ComponentCollection<IAccessItem> { }

    public class AccessGroupCollection : ComponentCollection<IAccessGroup>, IAccessGroupCollection {
        /// <summary>Copies the groups below the source group (with their items, all levels) under the target group.</summary>
        public Result CopyGroups(int sourceGroupKey, int targetGroupKey, ref int count) {
            Result result = Result.Success;
            foreach (AccessGroup child in AccessGroup.Children(sourceGroupKey)) {
                var copy = new AccessGroup { AccessGroupName = child.AccessGroupName, Display = child.Display };
                copy.AccessGroupParent.PrimaryKey = targetGroupKey;
                int key = 0;
                result += copy.addAccessGrp(ref key);
                count++;
                result += CopyGroups(child.AccessGroupKey, copy.AccessGroupKey, ref count);
            }
            return result;
        }
    }
}
