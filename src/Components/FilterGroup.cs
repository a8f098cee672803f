using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Use {

    /// <summary>
    /// The kind of a filter group. The filter-group manager names the kinds AW/WO/IR/RR, the filter-code
    /// popup names the same kinds Worktype/OccupancyType/InspectionResult/ReviewResult, so each pair shares
    /// one value. FilterCodeGroupType is a popup kind of its own (occupancy lists by application type).
    /// </summary>
    public enum CDRFilterCodeGroupType {
        None = 0,
        AW = 1,
        WO = 2,
        IR = 3,
        RR = 4,
        FilterCodeGroupType = 5,
        Worktype = AW,
        OccupancyType = WO,
        InspectionResult = IR,
        ReviewResult = RR
    }

    public interface IFilterGroup : IComponent {
        int FilterGroupKey { get; set; }
        /// <summary>The group's name (its natural ID).</summary>
        string Name { get; set; }
        string Description { get; set; }
        CDRFilterCodeGroupType GroupType { get; set; }
        /// <summary>The group stands for every code of its kind (queried as "Y").</summary>
        bool ShowAllCode { get; set; }
        /// <summary>The work-occupancy links this (WO) group owns: the work groups it lists.</summary>
        IApplWorkGroupLinkCollection ApplWorkRelationships { get; }
        /// <summary>The work-occupancy links that list this (AW) group: the occupancy groups using it.</summary>
        IApplWorkGroupLinkCollection WorkOccRelationships { get; }
        IApplTypeGroupLinkCollection ApplicationTypeLinks { get; }
        IWorkTypeGroupLinkCollection WorkTypeLinks { get; }
        IInspectionTypeGroupLinkCollection InspectionTypeLinks { get; }
        IReviewTypeGroupLinkCollection ReviewTypeLinks { get; }
    }

    public interface IFilterGroupCollection : IComponentCollection { }

    /// <summary>A filter group: a named list of codes (or application/inspection/review types) of one kind.</summary>
    public class FilterGroup : CheckedComponent, IFilterGroup {
        public FilterGroup() : base("FilterGroupKey", "Name") { }

        public int FilterGroupKey { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public CDRFilterCodeGroupType GroupType { get; set; }
        public bool ShowAllCode { get; set; }

        public IApplWorkGroupLinkCollection ApplWorkRelationships {
            get { return Child<IApplWorkGroupLinkCollection>("ApplWorkRelationships", c => c.WorkOccGroup = FilterGroupKey); }
        }

        public IApplWorkGroupLinkCollection WorkOccRelationships {
            get { return Child<IApplWorkGroupLinkCollection>("WorkOccRelationships", c => ((ApplWorkGroupLinkCollection)c).ApplWorkGroup = FilterGroupKey); }
        }

        public IApplTypeGroupLinkCollection ApplicationTypeLinks {
            get { return Child<IApplTypeGroupLinkCollection>("ApplicationTypeLinks", c => c.FilterGroup = FilterGroupKey); }
        }

        public IWorkTypeGroupLinkCollection WorkTypeLinks {
            get { return Child<IWorkTypeGroupLinkCollection>("WorkTypeLinks", c => c.FilterGroup = FilterGroupKey); }
        }

        public IInspectionTypeGroupLinkCollection InspectionTypeLinks {
            get { return Child<IInspectionTypeGroupLinkCollection>("InspectionTypeLinks", c => c.FilterGroup = FilterGroupKey); }
        }

        public IReviewTypeGroupLinkCollection ReviewTypeLinks {
            get { return Child<IReviewTypeGroupLinkCollection>("ReviewTypeLinks", c => c.FilterGroup = FilterGroupKey); }
        }

        /// <summary>Loads by name afresh: links read before (relationship counts) are not kept from an earlier load.</summary>
        public override Result LoadByID() {
            string name = Name;
            Clear();
            Name = name;
            return base.LoadByID();
        }

        public override Result LoadByKey() {
            int key = FilterGroupKey;
            if (key <= 1) return LoadByID();
            Clear();
            FilterGroupKey = key;
            return base.LoadByKey();
        }

        /// <summary>
        /// Refused while a work-occupancy link uses the group on either side (the manager's messages);
        /// the group's own links to application types, codes, inspection and review types go with it.
        /// </summary>
        public override Result Delete() {
            int key = FilterGroupKey;
            if (key <= 1) return Result.NoDataFound;
            if (Links(new ApplWorkGroupLinkCollection { ApplWorkGroup = key }).Count > 0)
                return new Result(1, ResultSeverity.Error, "This group is being used by Work-Occupancy Type. Remove it before deleting this group.");
            if (Links(new ApplWorkGroupLinkCollection { WorkOccGroup = key }).Count > 0)
                return new Result(1, ResultSeverity.Error, "Remove ApplicationType-WorkType Group link before deleting this group.");

            IComponentCollection[] own = {
                new ApplTypeGroupLinkCollection { FilterGroup = key }, new WorkTypeGroupLinkCollection { FilterGroup = key },
                new OccupancyTypeGroupLinkCollection { FilterGroup = key }, new InspectionTypeGroupLinkCollection { FilterGroup = key },
                new InspectionResultGroupLinkCollection { FilterGroup = key }, new ReviewTypeGroupLinkCollection { FilterGroup = key },
                new ReviewResultGroupLinkCollection { FilterGroup = key }
            };
            BeginTransaction();
            Result result = Result.Success;
            foreach (IComponentCollection links in own) {
                if (Links(links).Count > 0) result += links.Delete();
            }
            if (result.IsSuccess) result = base.Delete();
            if (result.IsSuccess) CommitTransaction(); else RollBackTransaction();
            return result;
        }

        private static IComponentCollection Links(IComponentCollection links) {
            links.Load();
            return links;
        }

        /// <summary>A group needs a kind and a name unique among the groups of that kind.</summary>
        protected override Result CheckBeforeSave(bool adding) {
            int ownKey = adding ? 0 : FilterGroupKey;
            if (GroupType == CDRFilterCodeGroupType.None || GroupType == CDRFilterCodeGroupType.FilterCodeGroupType)
                return new Result(1, ResultSeverity.Error, "A filter group must be a Work, Occupancy, Inspection - Result or Review - Result group.");
            string name = (Name ?? "").Trim();
            if (name.Length == 0) return new Result(1, ResultSeverity.Error, "Enter a group name.");
            foreach (var row in Store.Table(TableName)) {
                object other, kind;
                row.Value.TryGetValue("Name", out other);
                row.Value.TryGetValue("GroupType", out kind);
                if (row.Key != ownKey && kind != null && GroupType.Equals(Converter.ChangeType(kind, typeof(CDRFilterCodeGroupType)))
                    && string.Equals(Converter.CastToString(other).Trim(), name, StringComparison.OrdinalIgnoreCase))
                    return new Result(1, ResultSeverity.Error, "Duplicate group name found.");
            }
            return Result.Success;
        }
    }

    public class FilterGroupCollection : ComponentCollection<IFilterGroup>, IFilterGroupCollection { }


    /// <summary>The rules every filter-group link keeps: its group exists and is of the link's kind, the
    /// linked item exists (found by key, or by code/name when only that is set), and the pair is unique.</summary>
    internal static class FilterLinks {
        internal static Result Error(string text) { return new Result(1, ResultSeverity.Error, text); }

        /// <summary>Loads a referenced component by its key, else by its natural ID (code or name).</summary>
        internal static bool Resolve(IComponent target) {
            if (target == null) return false;
            Result result = Converter.CastToInt(target.PrimaryKey) > 1 ? target.LoadByKey() : target.LoadByID();
            return result.IsSuccess && !result.IsNoDataFound;
        }

        /// <summary>For finding a link: the reference's key, looked up by code or name when only that is set.</summary>
        internal static bool HasKey(IComponent target) {
            if (target == null) return false;
            if (Converter.CastToInt(target.PrimaryKey) <= 1) target.LoadByID();
            return Converter.CastToInt(target.PrimaryKey) > 1;
        }

        /// <summary>The group exists and is of the given kind.</summary>
        internal static Result CheckGroup(IFilterGroup group, CDRFilterCodeGroupType kind) {
            if (!Resolve(group)) return Error("Invalid filter group.");
            if (group.GroupType != kind) return Error("Filter group " + group.Name + " does not belong under " + KindName(kind) + ".");
            return Result.Success;
        }

        private static string KindName(CDRFilterCodeGroupType kind) {
            switch (kind) {
                case CDRFilterCodeGroupType.AW: return "Work Group";
                case CDRFilterCodeGroupType.WO: return "Occupancy Group";
                case CDRFilterCodeGroupType.IR: return "Inspection - Result";
                case CDRFilterCodeGroupType.RR: return "Review - Result";
            }
            return "no kind";
        }

        /// <summary>Checks a link before it is saved: group, linked item, no other row with the same pair.</summary>
        internal static Result Check(string table, int ownKey, IFilterGroup group, CDRFilterCodeGroupType kind,
                                     string targetProperty, IComponent target, string invalidTarget) {
            Result result = CheckGroup(group, kind);
            if (!result.IsSuccess) return result;
            if (!Resolve(target)) return Error(invalidTarget);
            if (IsDuplicate(table, ownKey, "FilterGroup", group.FilterGroupKey, targetProperty, Converter.CastToInt(target.PrimaryKey)))
                return Error("Duplicate found.");
            return Result.Success;
        }

        internal static bool IsDuplicate(string table, int ownKey, string firstProperty, int firstKey, string secondProperty, int secondKey) {
            foreach (var row in Store.Table(table)) {
                object first, second;
                row.Value.TryGetValue(firstProperty, out first);
                row.Value.TryGetValue(secondProperty, out second);
                if (row.Key != ownKey && Converter.CastToInt(first) == firstKey && Converter.CastToInt(second) == secondKey) return true;
            }
            return false;
        }

        /// <summary>A code table's code is given and unique (ignoring case and surrounding spaces).</summary>
        internal static Result CheckCode(string table, int ownKey, string code, string what) {
            code = (code ?? "").Trim();
            if (code.Length == 0) return Error("Enter a code.");
            foreach (var row in Store.Table(table)) {
                object other;
                row.Value.TryGetValue("Code", out other);
                if (row.Key != ownKey && string.Equals(Converter.CastToString(other).Trim(), code, StringComparison.OrdinalIgnoreCase))
                    return Error(what + " " + code + " already exists.");
            }
            return Result.Success;
        }

        /// <summary>The item of a code collection with the given code (the popup grids key their rows by code).</summary>
        internal static IComponent ByCode(IEnumerable items, string code) {
            foreach (object item in items) {
                var c = item as IComponentCode;
                if (c != null && string.Equals((c.Code ?? "").Trim(), code.Trim(), StringComparison.OrdinalIgnoreCase)) return (IComponent)item;
            }
            return null;
        }

        /// <summary>True when a stored link of the table points at the given key through the property
        /// (a code still linked cannot be deleted); gives the first such link's group name.</summary>
        internal static bool IsLinked(string table, string property, int key, out string groupName) {
            groupName = null;
            foreach (var row in Store.Table(table)) {
                object target, group;
                row.Value.TryGetValue(property, out target);
                if (Converter.CastToInt(target) != key) continue;
                row.Value.TryGetValue("FilterGroup", out group);
                var fg = new FilterGroup { FilterGroupKey = Converter.CastToInt(group) };
                groupName = fg.LoadByKey().IsNoDataFound ? "" : fg.Name;
                return true;
            }
            return false;
        }
    }
}
