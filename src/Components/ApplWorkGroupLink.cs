using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface IApplWorkGroupLink : IComponent {
        /// <summary>The occupancy group (WO) that owns the link.</summary>
        IFilterGroup WorkOccGroup { get; set; }
        /// <summary>The work group (AW) linked to it.</summary>
        IFilterGroup ApplWorkGroup { get; set; }
    }

    public interface IApplWorkGroupLinkCollection : IComponentCollection {
        /// <summary>The occupancy group key the links are filtered by.</summary>
        int WorkOccGroup { get; set; }
    }

    /// <summary>A work group (AW) in an occupancy group (WO); the work group may be given by its name alone. Unique per group.</summary>
    public class ApplWorkGroupLink : CheckedComponent, IApplWorkGroupLink {
        private IFilterGroup m_WorkOccGroup;
        private IFilterGroup m_ApplWorkGroup;

        public ApplWorkGroupLink() : base("ApplWorkGroupLinkKey", "WorkOccGroup", "ApplWorkGroup") { }

        public int ApplWorkGroupLinkKey { get; set; }
        public IFilterGroup WorkOccGroup { get { return Ref(ref m_WorkOccGroup); } set { m_WorkOccGroup = value; } }
        public IFilterGroup ApplWorkGroup { get { return Ref(ref m_ApplWorkGroup); } set { m_ApplWorkGroup = value; } }

        /// <summary>Finds the link by its two groups (NoDataFound unless both are known).</summary>
        public override Result LoadByID() {
            return FilterLinks.HasKey(WorkOccGroup) && FilterLinks.HasKey(ApplWorkGroup) ? base.LoadByID() : Result.NoDataFound;
        }

        protected override Result CheckBeforeSave(bool adding) {
            int ownKey = adding ? 0 : Key;
            Result result = FilterLinks.CheckGroup(WorkOccGroup, CDRFilterCodeGroupType.WO);
            if (!result.IsSuccess) return result;
            if (!FilterLinks.Resolve(ApplWorkGroup)) return FilterLinks.Error("Invalid group link.");
            if (ApplWorkGroup.GroupType != CDRFilterCodeGroupType.AW) return FilterLinks.Error("Enter an ApplicationType/WorkType group.");
            if (FilterLinks.IsDuplicate(TableName, ownKey, "WorkOccGroup", WorkOccGroup.FilterGroupKey, "ApplWorkGroup", ApplWorkGroup.FilterGroupKey))
                return FilterLinks.Error("Duplicate found.");
            return Result.Success;
        }
    }

    public class ApplWorkGroupLinkCollection : ComponentCollection<IApplWorkGroupLink>, IApplWorkGroupLinkCollection {
        public ApplWorkGroupLinkCollection() : base("WorkOccGroup", "ApplWorkGroup") { }

        public int WorkOccGroup { get; set; }

        /// <summary>The work group key the links are filtered by (the work group's WorkOccRelationships).</summary>
        public int ApplWorkGroup { get; set; }
    }
}
