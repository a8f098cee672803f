using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    /// <summary>An inspection type an at-cost fee type is charged for (an item of IFeeType.InspectionTypes).</summary>
    public interface IFeeInspectionTypeLink : IComponent {
        IInspectionType InspectionType { get; set; }
    }

    /// <summary>The inspection type links of a fee type.</summary>
    public interface IFeeInspectionTypeLinkCollection : IComponentCollection { }

    /// <summary>Saved with its fee type, which gives it its key (FeeType); natural ID: fee type and inspection type.</summary>
    public class FeeInspectionTypeLink : Component, IFeeInspectionTypeLink {
        private IFeeType m_FeeType;
        private IInspectionType m_InspectionType;

        public FeeInspectionTypeLink() : base("FeeInspectionTypeLinkKey", "FeeType", "InspectionType") { }

        public int FeeInspectionTypeLinkKey { get; set; }
        public IFeeType FeeType { get { return Ref(ref m_FeeType); } set { m_FeeType = value; } }
        public IInspectionType InspectionType { get { return Ref(ref m_InspectionType); } set { m_InspectionType = value; } }
    }

    public class FeeInspectionTypeLinkCollection : ComponentCollection<IFeeInspectionTypeLink>, IFeeInspectionTypeLinkCollection {
        public FeeInspectionTypeLinkCollection() : base("FeeType") { }

        /// <summary>The fee type key the items are filtered by.</summary>
        public int FeeType { get; set; }
    }
}
