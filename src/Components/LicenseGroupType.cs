using Welririx.Core;
using Welririx.Core.Business;
using Welririx.CDR.ContractorLicensing;

namespace Welririx.CDR.Use {

    public interface ILicenseGroupTypeBase : IComponent {
        int LicenseGroupTypeKey { get; set; }
        IContractorLicenseType ContractorLicenseType { get; set; }
        short GroupNumber { get; set; }
        ILicenseGroup LicenseGroup { get; set; }
    }

    /// <summary>A contractor licence type required in a licence group, in one of its numbered groups.</summary>
    public interface ILicenseGroupType : ILicenseGroupTypeBase { }

    /// <summary>The licence types of a licence group.</summary>
    public interface ILicenseGroupTypeCollection : IComponentCollection { }

    /// <summary>A licence type of a licence group: one contractor licence type per group number.</summary>
    public class LicenseGroupType : CheckedComponent, ILicenseGroupType {
        private IContractorLicenseType m_ContractorLicenseType;
        private ILicenseGroup m_LicenseGroup;

        public LicenseGroupType() : base("LicenseGroupTypeKey", "LicenseGroup", "ContractorLicenseType", "GroupNumber") { }

        public int LicenseGroupTypeKey { get; set; }
        public IContractorLicenseType ContractorLicenseType { get { return Ref(ref m_ContractorLicenseType); } set { m_ContractorLicenseType = value; } }
        public short GroupNumber { get; set; }
        public ILicenseGroup LicenseGroup { get { return Ref(ref m_LicenseGroup); } set { m_LicenseGroup = value; } }

        /// <summary>The contractor licence type is typed as a code: it is found by it. A licence type may
        /// appear once per group number in a licence group.</summary>
        protected override Result CheckBeforeSave(bool adding) {
            string code = (ContractorLicenseType.Code ?? "").Trim();
            if (code.Length > 0) {
                IContractorLicenseType type = ServerApplication.NewComponent<IContractorLicenseType>();
                type.Code = code;
                if (!type.LoadByID().IsSuccess || !type.IsLoaded) return new Result(1, ResultSeverity.Error, "Invalid value for Required License Type");
                ContractorLicenseType = type;
            } else if (ContractorLicenseType.ContractorLicenseTypeKey <= 1) {
                return new Result(1, ResultSeverity.Error, "Invalid value for Required License Type");
            }
            int group = LicenseGroup.LicenseGroupKey;
            if (group <= 1) return Result.Success;
            var types = new LicenseGroupTypeCollection { LicenseGroup = group };
            types.Load();
            foreach (ILicenseGroupType other in types)
                if (other.LicenseGroupTypeKey != LicenseGroupTypeKey && other.GroupNumber == GroupNumber
                    && other.ContractorLicenseType.ContractorLicenseTypeKey == ContractorLicenseType.ContractorLicenseTypeKey)
                    return new Result(4203004, ResultSeverity.Error, ContractorLicenseType.Code + " already present for group " + GroupNumber + ".");
            return Result.Success;
        }
    }

    public class LicenseGroupTypeCollection : ComponentCollection<ILicenseGroupType>, ILicenseGroupTypeCollection {
        public LicenseGroupTypeCollection() : base("LicenseGroup") { }

        /// <summary>The licence group key the items are filtered by.</summary>
        public int LicenseGroup { get; set; }
    }
}
