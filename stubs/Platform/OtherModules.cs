// Stand-ins for other modules' components that this module uses (the CDR template setup and the
// CDR enums), kept in the in-memory store. Written from the callers in src/; not the maker's code.
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;

namespace Welririx.CDR {

    public enum CDRProductFamily { Use, CDRUse, Billing, Application, ApplicationFeeSchedule }

    public enum ApplicationSiteOption { Address, Parcel, Property, Asset }

    public interface ITemplateSetup : IComponent {
        int TemplateSetupKey { get; set; }
        CDRProductFamily CDRProductFamily { get; set; }
        ApplicationSiteOption PropertyOption { get; set; }
        string CashBudgetNo { get; set; }
        string OverpaymentBudgetNo { get; set; }
        string RevenueBudgetNo { get; set; }
        bool AutoConfirm { get; set; }
        bool EnableAsset { get; set; }
    }

    /// <summary>The setup of one product family (one row a family).</summary>
    public class TemplateSetup : Component, ITemplateSetup {
        public TemplateSetup() : base("TemplateSetupKey", "CDRProductFamily") { }

        public int TemplateSetupKey { get; set; }
        public CDRProductFamily CDRProductFamily { get; set; }
        public ApplicationSiteOption PropertyOption { get; set; }
        public string CashBudgetNo { get; set; }
        public string OverpaymentBudgetNo { get; set; }
        public string RevenueBudgetNo { get; set; }
        public bool AutoConfirm { get; set; }
        public bool EnableAsset { get; set; }

        /// <summary>Without a key, the setup of the product family that is set.</summary>
        public override Result LoadByKey() {
            return TemplateSetupKey > 1 ? base.LoadByKey() : LoadByID();
        }
    }
}

namespace Welririx.Resources {

    public interface ITimeSchedule : IComponent {
        int TimeScheduleKey { get; set; }
    }

    /// <summary>Another module's recurrence (time schedule) row; its rules are that module's.</summary>
    public class TimeSchedule : Component, ITimeSchedule {
        public TimeSchedule() : base("TimeScheduleKey") { }
        public int TimeScheduleKey { get; set; }
    }

    /// <summary>
    /// Stand-in for another module's recurrence editor, hosted in a page's container. It keeps one
    /// time-schedule row: OnValidate stores it (added the first time) and PrimaryKey gives its key.
    /// </summary>
    public class TimeSchedulingApplet : Welririx.UI.Web.ChildVisualApplet {
        public int PrimaryKey { get; set; }

        public Result InitView(bool readOnly) { return Result.Success; }

        public Result OnValidate() {
            var schedule = new TimeSchedule { TimeScheduleKey = PrimaryKey };
            Result result = PrimaryKey > 1 ? schedule.LoadByKey() : Result.NoDataFound;
            if (result.IsNoDataFound) {
                result = schedule.Add();
            } else if (result.IsSuccess) {
                result = schedule.Update();
            }
            if (result.IsSuccess) PrimaryKey = schedule.TimeScheduleKey;
            return result;
        }
    }
}
