using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface IApplTypeGroupLink : IComponent {
        IFilterGroup FilterGroup { get; set; }
        IApplicationType ApplicationType { get; set; }
    }

    public interface IApplTypeGroupLinkCollection : IComponentCollection {
        /// <summary>The filter group key the links are filtered by.</summary>
        int FilterGroup { get; set; }
    }

    /// <summary>An application type in a work group (AW); on Add the type may be given by its code alone. Unique per group.</summary>
    public class ApplTypeGroupLink : Component, IApplTypeGroupLink {
        private IFilterGroup m_FilterGroup;
        private IApplicationType m_ApplicationType;

        public ApplTypeGroupLink() : base("ApplTypeGroupLinkKey", "FilterGroup", "ApplicationType") { }

        public int ApplTypeGroupLinkKey { get; set; }
        public IFilterGroup FilterGroup { get { return Ref(ref m_FilterGroup); } set { m_FilterGroup = value; } }
        public IApplicationType ApplicationType { get { return Ref(ref m_ApplicationType); } set { m_ApplicationType = value; } }

        /// <summary>Finds the link by its group and ApplicationType (NoDataFound unless both are known).</summary>
        public override Result LoadByID() {
            return FilterLinks.HasKey(FilterGroup) && FilterLinks.HasKey(ApplicationType) ? base.LoadByID() : Result.NoDataFound;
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
            return FilterLinks.Check(TableName, ownKey, FilterGroup, CDRFilterCodeGroupType.AW, "ApplicationType", ApplicationType, "Invalid application type.");
        }
    }

    public class ApplTypeGroupLinkCollection : ComponentCollection<IApplTypeGroupLink>, IApplTypeGroupLinkCollection {
        public ApplTypeGroupLinkCollection() : base("FilterGroup") { }

        public int FilterGroup { get; set; }
    }
}
