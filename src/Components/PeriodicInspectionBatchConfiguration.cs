/*
 * Holds the settings of one periodic-inspection generation run: the application type, inspection
 * type and time schedule to use, the date to generate through, and the server name, e-mail
 * address, log path and comments. Before a save, CheckBeforeSave turns the typed application type
 * and inspection type into loaded records. The application type is loaded first, because its key
 * is then copied into the inspection type so that the inspection type is looked up inside that
 * application type. Either lookup failing stops the save with an error Result of code 1. The
 * collection adds no filter properties.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;

namespace Welririx.CDR.Use {

    public interface IPeriodicInspectionBatchConfiguration : IComponent {
        int BatchConfigurationKey { get; set; }
        IApplicationType ApplicationType { get; set; }
        IInspectionType InspectionType { get; set; }
        ITimeSchedule TimeSchedule { get; set; }
        DateTime GenerateThrough { get; set; }
        string ServerName { get; set; }
        string Email { get; set; }
        string LogPath { get; set; }
        string Comments { get; set; }
    }

    public interface IPeriodicInspectionBatchConfigurationCollection : IComponentCollection { }

    /// <summary>A batch run that generates periodic inspections of one inspection type.</summary>
    public class PeriodicInspectionBatchConfiguration : CheckedComponent, IPeriodicInspectionBatchConfiguration {
        private IApplicationType m_ApplicationType;
        private IInspectionType m_InspectionType;
        private ITimeSchedule m_TimeSchedule;

        public PeriodicInspectionBatchConfiguration() : base("BatchConfigurationKey") { }

        public int BatchConfigurationKey { get; set; }
        public IApplicationType ApplicationType { get { return Ref(ref m_ApplicationType); } set { m_ApplicationType = value; } }
        public IInspectionType InspectionType { get { return Ref(ref m_InspectionType); } set { m_InspectionType = value; } }
        public ITimeSchedule TimeSchedule { get { return Ref(ref m_TimeSchedule); } set { m_TimeSchedule = value; } }
        public DateTime GenerateThrough { get; set; }
        public string ServerName { get; set; }
        public string Email { get; set; }
        public string LogPath { get; set; }
        public string Comments { get; set; }

        /// <summary>The application type and inspection type are typed as codes: they are found by them
        /// (the inspection type within the application type) before the keys are stored.</summary>
        protected override Result CheckBeforeSave(bool adding) {
            // LoadByID fills the application type from what was typed. A miss ends the check here
            // with code 1, before the inspection type is touched.
            if (ApplicationType.LoadByID().IsNoDataFound)
                return new Result(1, ResultSeverity.Error, "Invalid application type " + ApplicationType.ApplicationType + ".");
            // The application type key copied here is only known after the load above. It scopes
            // the inspection type lookup that follows, so this step must stay between the two
            // loads.
            InspectionType.ApplicationType.ApplicationTypeKey = ApplicationType.ApplicationTypeKey;
            // The error message quotes the typed inspection type code, not a key, since no key has
            // been found yet.
            if (InspectionType.LoadByID().IsNoDataFound)
                return new Result(1, ResultSeverity.Error, "Invalid inspection type " + InspectionType.Code + ".");
            return Result.Success;
        }
    }

    public class PeriodicInspectionBatchConfigurationCollection : ComponentCollection<IPeriodicInspectionBatchConfiguration>, IPeriodicInspectionBatchConfigurationCollection { }
}
