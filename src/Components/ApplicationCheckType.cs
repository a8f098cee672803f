using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    /// <summary>An inspection, review or condition type of an application type (natural ID: application
    /// type and code). It needs a code no other type of its kind in the application type has (compared
    /// without case); it is not deleted while other records use it.</summary>
    public abstract class ApplicationCheckType : CheckedComponent {
        private readonly string m_kind;
        private string m_Code, m_Description;
        private IApplicationType m_ApplicationType;
        private IApplicationProcessState m_AddOnProcessState;
        private IEventHandler m_AddOnConditionFormula;
        private IComponentCollection m_FilterGroupLinks;
        private int m_FilterGroupLinksOwner;

        /// <param name="keyProperty">the key property ("InspectionTypeKey")</param>
        /// <param name="kind">"Inspection", "Review" or "Condition", as the messages name the type</param>
        protected ApplicationCheckType(string keyProperty, string kind) : base(keyProperty, "ApplicationType", "Code") {
            m_kind = kind;
        }

        public string Code { get { return m_Code ?? ""; } set { m_Code = value; } }
        public string Description { get { return m_Description ?? ""; } set { m_Description = value; } }
        public DateTime ExpireDate { get; set; }
        public IApplicationType ApplicationType { get { return Ref(ref m_ApplicationType); } set { m_ApplicationType = value; } }
        public IApplicationProcessState AddOnProcessState { get { return Ref(ref m_AddOnProcessState); } set { m_AddOnProcessState = value; } }
        public IEventHandler AddOnConditionFormula { get { return Ref(ref m_AddOnConditionFormula); } set { m_AddOnConditionFormula = value; } }

        /// <summary>The types of this kind of the application type: a collection filtered by it, not yet loaded.</summary>
        protected abstract IComponentCollection TypesOf(int applicationTypeKey);

        /// <summary>Adds to users the name of each kind of record that holds the key of this type.</summary>
        protected abstract void ListUsers(List<string> users, int key);

        /// <summary>"An inspection type", "A review type": the kind's type with its article, for messages.</summary>
        internal static string AType(string kind) {
            return ("AEIOU".IndexOf(kind[0]) >= 0 ? "An " : "A ") + kind.ToLowerInvariant() + " type";
        }

        /// <summary>The type of the code (compared without case) in the application type; null when none.</summary>
        internal ApplicationCheckType FindByCode(int applicationTypeKey, string code) {
            if (applicationTypeKey <= 1 || code == null || code.Trim().Length == 0) return null;
            IComponentCollection types = TypesOf(applicationTypeKey);
            types.Load();
            foreach (ApplicationCheckType type in types)
                if (string.Equals(type.Code.Trim(), code.Trim(), StringComparison.OrdinalIgnoreCase)) return type;
            return null;
        }

        /// <summary>Finds the effective type of this Code in this ApplicationType and takes its key:
        /// NoDataFound when there is none or it has expired.</summary>
        protected Result Validate() {
            ApplicationCheckType found = FindByCode(ApplicationType.ApplicationTypeKey, Code);
            if (found == null || !found.IsEffective) return Result.NoDataFound;
            Key = found.Key;
            return Result.Success;
        }

        /// <summary>Why this type cannot be deleted (the records that use it); "" when it can.</summary>
        protected string UsedBy() {
            var users = new List<string>();
            ListUsers(users, Key);
            return References.Message(m_kind + " type " + Code, users);
        }

        /// <summary>The filter-group links of this type, loaded by its key through keyPath (kept while the
        /// key stays the same).</summary>
        protected T FilterGroupLinksBy<T>(string keyPath) where T : class, IComponentCollection {
            if (m_FilterGroupLinks == null || m_FilterGroupLinksOwner != Key) {
                m_FilterGroupLinks = ServerApplication.NewComponent<T>();
                m_FilterGroupLinksOwner = Key;
                if (m_FilterGroupLinks != null && Key > 1) m_FilterGroupLinks.Load(References.Where(keyPath, Key));
            }
            return (T)m_FilterGroupLinks;
        }

        /// <summary>Refuses a type without a code and a second type of the same code in the application type.</summary>
        protected override Result CheckBeforeSave(bool adding) {
            if (Code.Trim().Length == 0) return new Result(1, ResultSeverity.Error, AType(m_kind) + " needs a code.");
            ApplicationCheckType other = FindByCode(ApplicationType.ApplicationTypeKey, Code);
            if (adding && other != null)
                return new Result(1, ResultSeverity.Error, m_kind + " type " + Code + " with Application type " + ApplicationType.ApplicationType + " already exists.");
            if (!adding && other != null && other.Key != Key) return new Result(1, ResultSeverity.Error, m_kind + " Type already exists");
            return Result.Success;
        }

        /// <summary>Refused while other records use the type (see UsedBy).</summary>
        public override Result Delete() {
            string inUse = UsedBy();
            if (inUse.Trim().Length > 0) return new Result(1, ResultSeverity.Error, inUse);
            return base.Delete();
        }
    }
}
