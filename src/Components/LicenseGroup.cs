using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface ILicenseGroupBase : IComponent {
        int LicenseGroupKey { get; set; }
        ILicenseGroupTypeCollection LicenseGroupTypes { get; }
    }

    /// <summary>A group of contractor licence types required by an application type or a milestone.</summary>
    public interface ILicenseGroup : ILicenseGroupBase {
        string Description { get; set; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }
        string Comments { get; set; }
        IApplicationType ApplicationType { get; set; }
        IApplicationProcessState AddOnProcessState { get; set; }
        IEventHandler AddOnConditionFormula { get; set; }
    }

    public interface ILicenseGroupCollectionBase : IComponentCollection {
        /// <summary>The application type key the items are filtered by.</summary>
        int ApplicationType { get; set; }
        /// <summary>The add-on milestone key the items are filtered by (1: application-type level only).</summary>
        int AddOnProcessState { get; set; }
    }

    public interface ILicenseGroupCollection : ILicenseGroupCollectionBase { }

    /// <summary>
    /// A licence group (natural ID: description and application type). Licence types added to the group
    /// before it is saved are kept in LicenseGroupTypes and saved with it.
    /// </summary>
    public class LicenseGroup : Component, ILicenseGroup {
        private string m_Description, m_Comments;
        private IApplicationType m_ApplicationType;
        private IApplicationProcessState m_AddOnProcessState;
        private IEventHandler m_AddOnConditionFormula;

        public LicenseGroup() : base("LicenseGroupKey", "Description", "ApplicationType") { }

        public int LicenseGroupKey { get; set; }
        public string Description { get { return m_Description ?? ""; } set { m_Description = value; } }
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpireDate { get; set; }
        public string Comments { get { return m_Comments ?? ""; } set { m_Comments = value; } }
        public IApplicationType ApplicationType { get { return Ref(ref m_ApplicationType); } set { m_ApplicationType = value; } }
        public IApplicationProcessState AddOnProcessState { get { return Ref(ref m_AddOnProcessState); } set { m_AddOnProcessState = value; } }
        public IEventHandler AddOnConditionFormula { get { return Ref(ref m_AddOnConditionFormula); } set { m_AddOnConditionFormula = value; } }

        public ILicenseGroupTypeCollection LicenseGroupTypes {
            get { return Child<ILicenseGroupTypeCollection>("LicenseGroupTypes", c => ((LicenseGroupTypeCollection)c).LicenseGroup = LicenseGroupKey); }
        }

        /// <summary>Refuses a second group of the same description in the application type, then saves the
        /// group and the licence types it holds.</summary>
        public override Result Add() {
            Result result = CheckUnique();
            if (result.HasFailed) return result;
            ILicenseGroupTypeCollection types = LicenseGroupTypes;
            bool recursive = ProcessCollectionsRecursively;
            ProcessCollectionsRecursively = false;
            try {
                result = base.Add();
            } finally {
                ProcessCollectionsRecursively = recursive;
            }
            if (result.HasFailed) return result;
            foreach (ILicenseGroupType type in types) type.LicenseGroup.LicenseGroupKey = LicenseGroupKey;
            result += types.Update();
            if (result.HasFailed) {
                // refused: the caller rolls the rows back, so the group and its licence types stay new
                foreach (ILicenseGroupType type in types) type.LicenseGroupTypeKey = 0;
                LicenseGroupKey = 0;
                IsLoaded = false;
            }
            return result;
        }

        public override Result Update() {
            Result result = CheckUnique();
            return result.HasFailed ? result : base.Update();
        }

        /// <summary>The group's licence types go with it.</summary>
        public override Result Delete() {
            var types = new LicenseGroupTypeCollection { LicenseGroup = LicenseGroupKey };
            Result result = LicenseGroupKey > 1 ? types.Load() : Result.NoDataFound;
            if (result.IsSuccess && !result.IsNoDataFound) result = types.Delete();
            return result.IsSuccess ? base.Delete() : result;
        }

        private Result CheckUnique() {
            if (Description.Trim().Length == 0) return Result.Success;
            var other = new LicenseGroup { Description = Description };
            other.ApplicationType.ApplicationTypeKey = ApplicationType.ApplicationTypeKey;
            if (ApplicationType.ApplicationTypeKey > 1 && other.LoadByID().IsSuccess && other.IsLoaded && other.LicenseGroupKey != LicenseGroupKey)
                return new Result(1, ResultSeverity.Error, "License Group " + Description + " with Application type " + ApplicationType.ApplicationType + " already exists.");
            return Result.Success;
        }
    }

    public class LicenseGroupCollection : ComponentCollection<ILicenseGroup>, ILicenseGroupCollection {
        public LicenseGroupCollection() : base("ApplicationType", "AddOnProcessState") { }

        public int ApplicationType { get; set; }
        public int AddOnProcessState { get; set; }
    }
}
