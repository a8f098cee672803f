using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.CDR;

namespace Welririx.CDR.Use {

    public interface IApplicationTypeBase : IComponent {
        int ApplicationTypeKey { get; set; }
        /// <summary>The application type's code (its natural ID).</summary>
        string ApplicationType { get; set; }
        IApplicationProcessStateCollection ApplicationProcessStates { get; }
    }

    public interface IApplicationType : IApplicationTypeBase {
        string Description { get; set; }
        /// <summary>The category the type is filed under (key 1: the root).</summary>
        IApplicationTypeCategory ApplicationTypeCategory { get; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }
        /// <summary>The billing bill type key; 1 or less: none.</summary>
        int BillTypeKey { get; set; }
        bool AutoFill { get; set; }
        bool UseEstimation { get; set; }
        CDRRespAccountHolder RespAccountHolder { get; set; }
        DPLevel DynamicPORTALDisplayLevel { get; set; }
        CDRAccountTypeConfiguration AccountTypeConfiguration { get; set; }
        IEventHandler ExpirationDateFormula { get; }

        IInspectionTypeCollection InspectionTypes { get; }
        IReviewTypeCollection ReviewTypes { get; }
        IConditionTypeCollection ConditionTypes { get; }
        IFeeTypeCollection FeeTypes { get; }
        ILicenseGroupCollection LicenseGroups { get; }
        IApplicationDetailTypeCollection ApplicationDetailTypes { get; }
        /// <summary>The application-type constraint rows.</summary>
        IConstraintCollection Constraints { get; }
        /// <summary>The filter groups the type belongs to.</summary>
        IApplTypeGroupLinkCollection FilterGroupLinks { get; }
        IPeriodicInspectionScheduleSetupCollection PeriodicInspectionScheduleSetups { get; }
        /// <summary>The status codes valid for the type.</summary>
        IStatusCodeLinkCollection StatusCodes { get; }

        /// <summary>Creates the status code links of a new type before it is added.</summary>
        Result AddStatusCodes();
        /// <summary>Creates the constraint rows of a new type before it is added.</summary>
        Result AddConstraints();
        /// <summary>Fails, with a Description, when the status code is unknown or not linked to this type.</summary>
        Result ValidateStatusCode(IStatusCode statusCode);
        /// <summary>True, with the milestone's code, when one of the type's milestones is the initial one.</summary>
        bool CheckInitialState(ref string processStateCode);
        /// <summary>Copies the type, with the children the rule names, as a new type.</summary>
        Result CloneApplicationType(CloningRule rule, ref IComponent newAppType);
    }

    public interface IApplicationTypeCollection : IComponentCollection {
        /// <summary>The category key the types are filtered by (1: the root's).</summary>
        int ApplicationTypeCategory { get; set; }
    }

    /// <summary>An application type: the root of the permit setup (natural ID: its code).</summary>
    public class ApplicationType : CheckedComponent, IApplicationType {
        private string m_Name;
        private string m_Description;
        private IApplicationTypeCategory m_ApplicationTypeCategory;
        private IEventHandler m_ExpirationDateFormula;
        private IApplTypeGroupLinkCollection m_FilterGroupLinks;
        private int m_FilterGroupLinksOwner;

        public ApplicationType() : base("ApplicationTypeKey", "Name") { }

        public int ApplicationTypeKey { get; set; }

        /// <summary>The code; a class cannot hold a member of its own name, so IApplicationTypeBase.ApplicationType maps here.</summary>
        public string Name { get { return m_Name ?? ""; } set { m_Name = value; } }

        string IApplicationTypeBase.ApplicationType { get { return Name; } set { Name = value; } }

        public string Description { get { return m_Description ?? ""; } set { m_Description = value; } }
        public IApplicationTypeCategory ApplicationTypeCategory { get { return Ref(ref m_ApplicationTypeCategory); } set { m_ApplicationTypeCategory = value; } }
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpireDate { get; set; }
        public int BillTypeKey { get; set; }
        public bool AutoFill { get; set; }
        public bool UseEstimation { get; set; }
        public CDRRespAccountHolder RespAccountHolder { get; set; }
        public DPLevel DynamicPORTALDisplayLevel { get; set; }
        public CDRAccountTypeConfiguration AccountTypeConfiguration { get; set; }
        public IEventHandler ExpirationDateFormula { get { return Ref(ref m_ExpirationDateFormula); } set { m_ExpirationDateFormula = value; } }

        public IApplicationProcessStateCollection ApplicationProcessStates {
            get {
                return Child<IApplicationProcessStateCollection>("ApplicationProcessStates", c => {
                    c.ApplicationType = ApplicationTypeKey;
                    c.SetOrderBy("DisplayOrder", OrderByDirection.Ascend);
                });
            }
        }

        public IInspectionTypeCollection InspectionTypes {
            get { return Child<IInspectionTypeCollection>("InspectionTypes", c => c.ApplicationType = ApplicationTypeKey); }
        }

        public IReviewTypeCollection ReviewTypes {
            get { return Child<IReviewTypeCollection>("ReviewTypes", c => c.ApplicationType = ApplicationTypeKey); }
        }

        public IConditionTypeCollection ConditionTypes {
            get { return Child<IConditionTypeCollection>("ConditionTypes", c => c.ApplicationType = ApplicationTypeKey); }
        }

        public IFeeTypeCollection FeeTypes {
            get { return Child<IFeeTypeCollection>("FeeTypes", c => c.ApplicationType = ApplicationTypeKey); }
        }

        public ILicenseGroupCollection LicenseGroups {
            get { return Child<ILicenseGroupCollection>("LicenseGroups", c => c.ApplicationType = ApplicationTypeKey); }
        }

        public IApplicationDetailTypeCollection ApplicationDetailTypes {
            get { return Child<IApplicationDetailTypeCollection>("ApplicationDetailTypes", c => c.ApplicationType = ApplicationTypeKey); }
        }

        public IConstraintCollection Constraints {
            get { return Child<IConstraintCollection>("Constraints", c => c.ApplicationTypeKey = ApplicationTypeKey); }
        }

        public IPeriodicInspectionScheduleSetupCollection PeriodicInspectionScheduleSetups {
            get { return Child<IPeriodicInspectionScheduleSetupCollection>("PeriodicInspectionScheduleSetups", c => c.ApplicationType = ApplicationTypeKey); }
        }

        public IStatusCodeLinkCollection StatusCodes {
            get { return Child<StatusCodeLinkCollection>("StatusCodes", c => c.UseTypeKey = ApplicationTypeKey); }
        }

        /// <summary>The links to filter groups, found by the link's application type (the link
        /// collection is filtered by its filter group).</summary>
        public IApplTypeGroupLinkCollection FilterGroupLinks {
            get {
                if (m_FilterGroupLinks == null || m_FilterGroupLinksOwner != ApplicationTypeKey) {
                    m_FilterGroupLinks = ServerApplication.NewComponent<IApplTypeGroupLinkCollection>();
                    m_FilterGroupLinksOwner = ApplicationTypeKey;
                    if (ApplicationTypeKey > 1) {
                        var where = new DBOperativeCollection();
                        where.Add(new IDOperativeByCommonID("CDR.Use", "ApplTypeGroupLink.ApplicationType.ApplicationTypeKey", ComparisonOperator.Equal, ApplicationTypeKey));
                        m_FilterGroupLinks.Load(where);
                    }
                }
                return m_FilterGroupLinks;
            }
        }

        public override Result Clear() {
            m_FilterGroupLinks = null;
            return base.Clear();
        }

        /// <summary>Links the new type to each status code in effect today; the links are stored with the type.</summary>
        public Result AddStatusCodes() {
            var codes = new StatusCodeCollection();
            Result result = codes.Load();
            if (result.HasFailed) return result;
            foreach (IStatusCode code in codes)
                if (code.IsEffective) StatusCodes.Add(new StatusCodeLink { UseTypeKey = this, StatusCode = code });
            return Result.Success;
        }

        /// <summary>Gives the new type a copy of each constraint of the module's list (the rows of no
        /// application type and no milestone); the copies are stored with the type.</summary>
        public Result AddConstraints() {
            var list = new ConstraintCollection { ApplicationTypeKey = 1, Milestone = 1 };
            Result result = list.Load();
            if (result.HasFailed) return result;
            foreach (IConstraint row in list)
                Constraints.Add(new Constraint { ConstraintName = row.ConstraintName, ConstraintControlType = row.ConstraintControlType, Setting = row.Setting, ApplicationTypeKey = this });
            return Result.Success;
        }

        public Result ValidateStatusCode(IStatusCode statusCode) {
            if (statusCode == null || statusCode.Code.Trim().Length == 0)
                return new Result(1, ResultSeverity.Error, "Invalid Status Code");
            if (statusCode.CheckInDatabase().IsNoDataFound)
                return new Result(1, ResultSeverity.Error, "Invalid Status Code");
            foreach (IStatusCodeLink link in StatusCodes)
                if (string.Equals(link.StatusCode.Code.Trim(), statusCode.Code.Trim(), StringComparison.OrdinalIgnoreCase))
                    return Result.Success;
            return new Result(1, ResultSeverity.Error, "Status code " + statusCode.Code + " is not valid for application type " + Name + ".");
        }

        public bool CheckInitialState(ref string processStateCode) {
            foreach (IApplicationProcessState state in ApplicationProcessStates) {
                if (state.IsInitialProcessState) {
                    processStateCode = state.Code;
                    return true;
                }
            }
            return false;
        }

        public Result CloneApplicationType(CloningRule rule, ref IComponent newAppType) {
            Result result;
            newAppType = Clone(rule, out result);
            return newAppType != null ? Result.Success : new Result(1, ResultSeverity.Error, "Failed to clone application type " + Name + ".") + result;
        }

        /// <summary>A type needs a code no other type has; a category typed by its name is found by it.</summary>
        protected override Result CheckBeforeSave(bool adding) {
            if (Name.Trim().Length == 0)
                return new Result(1, ResultSeverity.Error, "An application type needs a code.");
            var other = new ApplicationType();
            other.Name = Name;
            if (!other.LoadByID().IsNoDataFound && other.ApplicationTypeKey != ApplicationTypeKey)
                return new Result(1, ResultSeverity.Error, "Application type " + Name + " already exists.");

            IApplicationTypeCategory category = ApplicationTypeCategory;
            if (category.CategoryName.Trim().Length > 0) {
                var named = new ApplicationTypeCategory();
                named.CategoryName = category.CategoryName;
                if (named.LoadByID().IsNoDataFound)
                    return new Result(1, ResultSeverity.Error, "Invalid category " + category.CategoryName + ".");
                category.ApplicationTypeCategoryKey = named.ApplicationTypeCategoryKey;
            }
            return Result.Success;
        }

        /// <summary>Refused while the type has inspection, review or condition types, or applications
        /// of the type exist. Otherwise its milestones (with their status checks and constraints),
        /// constraints, status code links, fee types, license groups, detail types, inspection schedules
        /// and filter group links go with it.</summary>
        public override Result Delete() {
            if (ApplicationTypeKey <= 1) return Result.NoDataFound;
            var inspections = ServerApplication.NewComponent<IInspectionTypeCollection>();
            inspections.ApplicationType = ApplicationTypeKey;
            var reviews = ServerApplication.NewComponent<IReviewTypeCollection>();
            reviews.ApplicationType = ApplicationTypeKey;
            var conditions = ServerApplication.NewComponent<IConditionTypeCollection>();
            conditions.ApplicationType = ApplicationTypeKey;
            if (!inspections.Load().IsNoDataFound || !reviews.Load().IsNoDataFound || !conditions.Load().IsNoDataFound)
                return new Result(1, ResultSeverity.Error, "Remove the inspection, review and condition types of application type " + Name + " before deleting it.");
            var applications = new UseApplicationCollection();
            applications.ApplicationType = ApplicationTypeKey;
            if (!applications.Load().IsNoDataFound)
                return new Result(1, ResultSeverity.Error, "Use applications are using application type " + Name + ".");

            Result result = Result.Success;
            var states = new ApplicationProcessStateCollection();
            states.ApplicationType = ApplicationTypeKey;
            states.Load();
            foreach (ApplicationProcessState state in states) {
                result += state.DeleteWithRows();
                if (!result.IsSuccess) return result;
            }

            var constraints = new ConstraintCollection();
            constraints.ApplicationTypeKey = ApplicationTypeKey;
            var links = new StatusCodeLinkCollection();
            links.UseTypeKey = ApplicationTypeKey;
            var fees = ServerApplication.NewComponent<IFeeTypeCollection>();
            fees.ApplicationType = ApplicationTypeKey;
            var licenseGroups = ServerApplication.NewComponent<ILicenseGroupCollection>();
            licenseGroups.ApplicationType = ApplicationTypeKey;
            var details = ServerApplication.NewComponent<IApplicationDetailTypeCollection>();
            details.ApplicationType = ApplicationTypeKey;
            var schedules = ServerApplication.NewComponent<IPeriodicInspectionScheduleSetupCollection>();
            schedules.ApplicationType = ApplicationTypeKey;
            IComponentCollection[] owned = { constraints, links, fees, licenseGroups, details, schedules };
            foreach (IComponentCollection rows in owned) {
                rows.Load();
                result += rows.Delete();
                if (!result.IsSuccess) return result;
            }
            m_FilterGroupLinks = null;
            result += FilterGroupLinks.Delete();
            if (!result.IsSuccess) return result;
            return result + base.Delete();
        }
    }

    public class ApplicationTypeCollection : ComponentCollection<IApplicationType>, IApplicationTypeCollection {
        public ApplicationTypeCollection() : base("ApplicationTypeCategory") { }

        public int ApplicationTypeCategory { get; set; }
    }
}
