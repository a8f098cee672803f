using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface IInspectionResultGroupLink : IComponent {
        IFilterGroup FilterGroup { get; set; }
        IInspectionResult InspectionResult { get; set; }
    }

    public interface IInspectionResultGroupLinkCollection : IComponentCollection {
        /// <summary>The filter group key the links are filtered by.</summary>
        int FilterGroup { get; set; }
    }

    /// <summary>An inspection result in an inspection-result group (IR); the result may be given by its code alone. Unique per group.</summary>
    public class InspectionResultGroupLink : Component, IInspectionResultGroupLink {
        private IFilterGroup m_FilterGroup;
        private IInspectionResult m_InspectionResult;

        public InspectionResultGroupLink() : base("InspectionResultGroupLinkKey", "FilterGroup", "InspectionResult") { }

        public int InspectionResultGroupLinkKey { get; set; }
        public IFilterGroup FilterGroup { get { return Ref(ref m_FilterGroup); } set { m_FilterGroup = value; } }
        public IInspectionResult InspectionResult { get { return Ref(ref m_InspectionResult); } set { m_InspectionResult = value; } }

        /// <summary>Finds the link by its group and InspectionResult (NoDataFound unless both are known).</summary>
        public override Result LoadByID() {
            return FilterLinks.HasKey(FilterGroup) && FilterLinks.HasKey(InspectionResult) ? base.LoadByID() : Result.NoDataFound;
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
            return FilterLinks.Check(TableName, ownKey, FilterGroup, CDRFilterCodeGroupType.IR, "InspectionResult", InspectionResult, "Invalid inspection result.");
        }
    }

    public class InspectionResultGroupLinkCollection : ComponentCollection<IInspectionResultGroupLink>, IInspectionResultGroupLinkCollection {
        public InspectionResultGroupLinkCollection() : base("FilterGroup") { }

        public int FilterGroup { get; set; }
    }
}
