/*
 * Links inspection types to code violation groups. The link class puts its inspection type into
 * the generic LinkedType slot of TypeCodeViolationGroup and passes its key name, the linked-type
 * property name and the kind "Inspection" to the base. The collection gives its generic base the
 * one rule it needs, how to reach a link's application type, which goes through the link's
 * inspection type.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    /// <summary>An inspection type in a code violation group (natural ID: inspection type and group code).</summary>
    public interface IInspectionTypeCodeViolationGroup : IComponent {
        int InspectionTypeCodeViolationGroupKey { get; set; }
        IInspectionType InspectionType { get; set; }
        ICodeViolationGroup CodeViolationGroup { get; set; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }
    }

    public interface IInspectionTypeCodeViolationGroupCollection : IComponentCollection {
        /// <summary>Loads the links of the inspection types of an application type.</summary>
        Result LoadByAppType(int appTypeKey);
    }

    public class InspectionTypeCodeViolationGroup : TypeCodeViolationGroup<IInspectionType>, IInspectionTypeCodeViolationGroup {
        public InspectionTypeCodeViolationGroup() : base("InspectionTypeCodeViolationGroupKey", "InspectionType", "Inspection") { }

        public int InspectionTypeCodeViolationGroupKey { get; set; }
        /// <summary>
        /// There is no separate field: reads and writes go straight to LinkedType, so
        /// InspectionType and LinkedType always show the same value.
        /// </summary>
        public IInspectionType InspectionType { get { return LinkedType; } set { LinkedType = value; } }
    }

    public class InspectionTypeCodeViolationGroupCollection : TypeCodeViolationGroupCollection<IInspectionTypeCodeViolationGroup>, IInspectionTypeCodeViolationGroupCollection {
        /// <summary>
        /// Walks link → InspectionType → ApplicationType; a null at either step throws
        /// NullReferenceException.
        /// </summary>
        protected override IApplicationType ApplicationTypeOf(IInspectionTypeCodeViolationGroup link) { return link.InspectionType.ApplicationType; }
    }
}
