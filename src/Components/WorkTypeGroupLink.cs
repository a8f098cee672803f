using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface IWorkTypeGroupLink : IComponent {
        IFilterGroup FilterGroup { get; set; }
        IWorkType WorkType { get; set; }
    }

    public interface IWorkTypeGroupLinkCollection : IComponentCollection {
        /// <summary>The filter group key the links are filtered by.</summary>
        int FilterGroup { get; set; }
    }

    /// <summary>A work type in a work group (AW); the work type may be given by its code alone. Unique per group.</summary>
    public class WorkTypeGroupLink : Component, IWorkTypeGroupLink {
        private IFilterGroup m_FilterGroup;
        private IWorkType m_WorkType;

        public WorkTypeGroupLink() : base("WorkTypeGroupLinkKey", "FilterGroup", "WorkType") { }

        public int WorkTypeGroupLinkKey { get; set; }
        public IFilterGroup FilterGroup { get { return Ref(ref m_FilterGroup); } set { m_FilterGroup = value; } }
        public IWorkType WorkType { get { return Ref(ref m_WorkType); } set { m_WorkType = value; } }

        /// <summary>Finds the link by its group and WorkType (NoDataFound unless both are known).</summary>
        public override Result LoadByID() {
            return FilterLinks.HasKey(FilterGroup) && FilterLinks.HasKey(WorkType) ? base.LoadByID() : Result.NoDataFound;
        }

        public override Result Add() {
            Result result = Check(0);
            return result.IsSuccess ? base.Add() : result;
        }

        public override Result Update() {
            Result result = Check(Key);
            return result.IsSuccess ? base.Update() : result;
        }

        /// <summary>The rules before a save; ownKey is the row itself (0 for a new row).</summary>
        private Result Check(int ownKey) {
            return FilterLinks.Check(TableName, ownKey, FilterGroup, CDRFilterCodeGroupType.AW, "WorkType", WorkType, "Invalid work type.");
        }
    }

    public class WorkTypeGroupLinkCollection : ComponentCollection<IWorkTypeGroupLink>, IWorkTypeGroupLinkCollection {
        public WorkTypeGroupLinkCollection() : base("FilterGroup") { }

        public int FilterGroup { get; set; }
    }
}
