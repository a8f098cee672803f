using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface IInspectionTypeGroupLink : IComponent {
        IFilterGroup FilterGroup { get; set; }
        IInspectionType InspectionType { get; set; }
    }

    public interface IInspectionTypeGroupLinkCollection : IComponentCollection {
        /// <summary>The filter group key the links are filtered by.</summary>
        int FilterGroup { get; set; }
    }

    /// <summary>An inspection type in an inspection-result group (IR). Unique per group.</summary>
    public class InspectionTypeGroupLink : Component, IInspectionTypeGroupLink {
        private IFilterGroup m_FilterGroup;
        private IInspectionType m_InspectionType;

        public InspectionTypeGroupLink() : base("InspectionTypeGroupLinkKey", "FilterGroup", "InspectionType") { }

        public int InspectionTypeGroupLinkKey { get; set; }
        public IFilterGroup FilterGroup { get { return Ref(ref m_FilterGroup); } set { m_FilterGroup = value; } }
        public IInspectionType InspectionType { get { return Ref(ref m_InspectionType); } set { m_InspectionType = value; } }

        /// <summary>Finds the link by its group and InspectionType (NoDataFound unless both are known).</summary>
        public override Result LoadByID() {
            return FilterLinks.HasKey(FilterGroup) && FilterLinks.HasKey(InspectionType) ? base.LoadByID() : Result.NoDataFound;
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
            return FilterLinks.Check(TableName, ownKey, FilterGroup, CDRFilterCodeGroupType.IR, "InspectionType", InspectionType, "Invalid Inspection type.");
        }
    }

    public class InspectionTypeGroupLinkCollection : ComponentCollection<IInspectionTypeGroupLink>, IInspectionTypeGroupLinkCollection {
        public InspectionTypeGroupLinkCollection() : base("FilterGroup") { }

        public int FilterGroup { get; set; }
    }
}
