/*
 * Defines the inspection detail type component and its collection. InspectionDetailType adds to
 * CheckTypeDetail a key mapped to its database column by DBColumn, the inspection type it belongs
 * to, and the overrides OwnType and Kind. Through these overrides the shared base reaches the
 * owning inspection type and the kind name "Inspection". The collection keeps one int filter, the
 * owning inspection type's key, whose property name is handed to its base.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Use {

    /// <summary>A detail page of inspections of an inspection type.</summary>
    public interface IInspectionDetailType : IComponent {
        int InspectionDetailTypeKey { get; set; }
        string Description { get; set; }
        /// <summary>"Namespace.Class" of the detail page.</summary>
        string ClassName { get; set; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }
        IInspectionType InspectionType { get; set; }
        IEventHandler AddOnConditionFormula { get; set; }
        Welririx.Core.AccessControl.IAccessItem AccessItem { get; set; }
    }

    public interface IInspectionDetailTypeCollection : IComponentCollection { }

    public class InspectionDetailType : CheckTypeDetail, IInspectionDetailType {
        private IInspectionType m_InspectionType;

        public InspectionDetailType() : base("InspectionDetailTypeKey") { }

        [DBColumn("APUSEINSPDTLTYPEKEY")]
        public int InspectionDetailTypeKey { get; set; }
        public IInspectionType InspectionType { get { return Ref(ref m_InspectionType); } set { m_InspectionType = value; } }

        /// <summary>
        /// Both casts must succeed: a stored inspection type that is not an ApplicationCheckType,
        /// or a value assigned here that is not an IInspectionType, throws InvalidCastException.
        /// </summary>
        protected override ApplicationCheckType OwnType { get { return (ApplicationCheckType)InspectionType; } set { InspectionType = (IInspectionType)value; } }

        protected override string Kind { get { return "Inspection"; } }
    }

    public class InspectionDetailTypeCollection : ComponentCollection<IInspectionDetailType>, IInspectionDetailTypeCollection {
        /// <summary>
        /// The name passed to the base is the same as the InspectionType property declared below,
        /// so the two must be renamed together.
        /// </summary>
        public InspectionDetailTypeCollection() : base("InspectionType") { }

        /// <summary>The inspection type key the items are filtered by (IInspectionType.InspectionDetailTypes).</summary>
        public int InspectionType { get; set; }
    }
}
