// Stand-ins for other modules' components that this module uses (the CDR template setup and the
// CDR enums), kept in the in-memory store. Written from the callers in src/; not the maker's code.
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;

namespace Welririx.CDR {

    /// <summary>Application is the same family as Use (the module's applications), under its other name.</summary>
    public enum CDRProductFamily { Use, CDRUse, Billing, ApplicationFeeSchedule = 4, Application = Use }

    public enum ApplicationSiteOption { Address, Parcel, Property, Asset }

    public enum ApplicationFeeType { None = 0, Standard, AtCost, InitialDeposit, AdditionalDeposit }

    public enum CDRConstraintControlEnum { Checkbox, Date, DateSetter, DatePickerTextBox, DatePickerLabel, Lookup, TextBox }

    public enum CDRConstraintsEnum { Default, Available, Required, DisplayOnly, NotPresent }

    public enum CDRAccountTypeConfiguration { None, ParcelAccess }

    public enum CDRRespAccountHolder { Applicant, Owner, Contractor }

    public enum FeeTypeUsedFor { Inspection, Review }

    public enum FeeStatus { None, Paid }

    public enum DPLevel { None, All }

    /// <summary>Process-state key values with a meaning of their own (1 = the application itself / none).</summary>
    public enum ProcessState { Application = 1 }

    public enum DefaultProcessStates { Parent = 1 }

    /// <summary>A fee type of the fee library (another module), listed by product family. Its natural ID is
    /// its description (an initial deposit is found by it alone; other callers give the code too): callers set
    /// the family to Use, CDRUse, Application or ApplicationFeeSchedule for the same library fee type before LoadByID.</summary>
    public interface IFeeType : IComponent {
        int FeeTypeKey { get; set; }
        string FeeCode { get; set; }
        string FeeDescription { get; set; }
        bool AutoLoad { get; set; }
        CDRProductFamily CDRProductFamily { get; set; }
        ApplicationFeeType FeeClass { get; set; }
    }

    public class FeeType : Component, IFeeType {
        public FeeType() : base("FeeTypeKey", "FeeDescription") { }
        public int FeeTypeKey { get; set; }
        public string FeeCode { get; set; }
        public string FeeDescription { get; set; }
        public bool AutoLoad { get; set; }
        public CDRProductFamily CDRProductFamily { get; set; }
        public ApplicationFeeType FeeClass { get; set; }
    }

    /// <summary>The fees (another module's rows) charged with a fee type.</summary>
    public interface IFeeCollection : IComponentCollection {
        Result LoadByFeeType(int feeTypeKey, int productFamily);
    }

    public class Fee : Component {
        private IFeeType m_FeeType;
        public Fee() : base("FeeKey") { }
        public int FeeKey { get; set; }
        public IFeeType FeeType { get { return Ref(ref m_FeeType); } set { m_FeeType = value; } }
        public CDRProductFamily CDRProductFamily { get; set; }
        public decimal Amount { get; set; }
    }

    public class FeeCollection : ComponentCollection<Fee>, IFeeCollection {
        public FeeCollection() : base("FeeType", "CDRProductFamily") { }
        public int FeeType { get; set; }
        public CDRProductFamily CDRProductFamily { get; set; }

        public Result LoadByFeeType(int feeTypeKey, int productFamily) {
            FeeType = feeTypeKey;
            CDRProductFamily = (CDRProductFamily)productFamily;
            Result result = Load();
            return result.IsNoDataFound ? Result.Success : result;
        }
    }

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

namespace Welririx.CDR.CodeEnforcement {
    /// <summary>A status code of the code-enforcement module.</summary>
    public interface IStatusCode : IComponent, IComponentCode {
        int StatusCodeKey { get; set; }
        string Description { get; set; }
    }

    public class StatusCode : Component, IStatusCode {
        public StatusCode() : base("StatusCodeKey", "Code") { }
        public int StatusCodeKey { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
    }
}

namespace Welririx.CDR.ContractorLicensing {
    /// <summary>A contractor licence type of the contractor-licensing module.</summary>
    public interface IContractorLicenseType : IComponent, IComponentCode {
        int ContractorLicenseTypeKey { get; set; }
        string Description { get; set; }
    }

    public class ContractorLicenseType : Component, IContractorLicenseType {
        public ContractorLicenseType() : base("ContractorLicenseTypeKey", "Code") { }
        public int ContractorLicenseTypeKey { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
    }
}

namespace Welririx.Billing {
    /// <summary>A bill type of the billing module.</summary>
    public interface IBillType : IComponent {
        int BillTypeKey { get; set; }
        string BillType { get; set; }
        string BillingFamily { get; set; }
        System.DateTime ExpireDate { get; set; }
    }

    public class BillType : Component, IBillType {
        public BillType() : base("BillTypeKey", "Name") { }
        public int BillTypeKey { get; set; }
        /// <summary>The bill type's name (IBillType.BillType; a class cannot hold a member of its own name).</summary>
        public string Name { get; set; }
        string IBillType.BillType { get { return Name; } set { Name = value; } }
        public string BillingFamily { get; set; }
        public System.DateTime ExpireDate { get; set; }
    }
}

namespace Welririx.Core {
    /// <summary>A formula (event handler) of the platform: what a business event runs.</summary>
    public interface IEventHandler : IComponent {
        int HandlerKey { get; set; }
        string HandlerDisplayName { get; set; }
        IWelririxEvent Event { get; set; }
    }

    public interface IEventHandlerCollection : IComponentCollection { }

    /// <summary>A business event (product family, business object, name) and its handlers.</summary>
    public interface IWelririxEvent : IComponent {
        int EventKey { get; set; }
        string ProductFamilyName { get; set; }
        string BusinessObjectName { get; set; }
        string Name { get; set; }
        IEventHandlerCollection AssociatedEvents { get; }
    }

    public class WelririxEventHandler : Component, IEventHandler {
        private IWelririxEvent m_Event;
        public WelririxEventHandler() : base("HandlerKey", "HandlerDisplayName") { }
        public int HandlerKey { get; set; }
        public string HandlerDisplayName { get; set; }
        public IWelririxEvent Event { get { return Ref(ref m_Event); } set { m_Event = value; } }
    }

    public class EventHandlerCollection : ComponentCollection<IEventHandler>, IEventHandlerCollection {
        public EventHandlerCollection() : base("Event") { }
        public int Event { get; set; }
    }

    public class WelririxEvent : Component, IWelririxEvent {
        public WelririxEvent() : base("EventKey", "ProductFamilyName", "BusinessObjectName", "Name") { }
        public int EventKey { get; set; }
        public string ProductFamilyName { get; set; }
        public string BusinessObjectName { get; set; }
        public string Name { get; set; }
        public IEventHandlerCollection AssociatedEvents {
            get { return Child<IEventHandlerCollection>("AssociatedEvents", c => ((EventHandlerCollection)c).Event = EventKey); }
        }
    }

    /// <summary>Splits a moniker "Welririx.CDR.Use.UseApplication" into product family and component name.</summary>
    public static class Moniker {
        public static string GetFamilyName(string moniker) {
            int dot = moniker == null ? -1 : moniker.LastIndexOf('.');
            return dot < 0 ? "" : moniker.Substring(0, dot);
        }

        public static string GetCompName(string moniker) {
            int dot = moniker == null ? -1 : moniker.LastIndexOf('.');
            return dot < 0 ? moniker ?? "" : moniker.Substring(dot + 1);
        }
    }
}
