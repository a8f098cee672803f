using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Use {

    /// <summary>What the inspection and review detail types share: a detail page of the inspections or
    /// reviews of one inspection or review type.</summary>
    public interface ICheckTypeDetail : IComponent {
        string Description { get; set; }
        /// <summary>"Namespace.Class" of the detail page.</summary>
        string ClassName { get; set; }
        IEventHandler AddOnConditionFormula { get; set; }
        Welririx.Core.AccessControl.IAccessItem AccessItem { get; set; }
        /// <summary>The inspection or review type the detail type belongs to.</summary>
        ApplicationCheckType CheckType { get; set; }
        /// <summary>Finds the inspection or review type typed as a code (see CheckTypeDetail).</summary>
        Result FindCheckType();
    }

    /// <summary>
    /// An inspection or review detail type. Its inspection or review type is typed as a code and found
    /// within the application type of the type it held so far (or of that type's milestone); its
    /// condition formula is typed as a display name and found by it unless the formula popup gave its key.
    /// </summary>
    public abstract class CheckTypeDetail : CheckedComponent, ICheckTypeDetail {
        private string m_Description, m_ClassName;
        private IEventHandler m_AddOnConditionFormula;
        private Welririx.Core.AccessControl.IAccessItem m_AccessItem;

        protected CheckTypeDetail(string keyProperty) : base(keyProperty) { }

        public string Description { get { return m_Description ?? ""; } set { m_Description = value; } }
        public string ClassName { get { return m_ClassName ?? ""; } set { m_ClassName = value; } }
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpireDate { get; set; }
        public IEventHandler AddOnConditionFormula { get { return Ref(ref m_AddOnConditionFormula); } set { m_AddOnConditionFormula = value; } }
        [DBColumn("ACCESSID")]
        public Welririx.Core.AccessControl.IAccessItem AccessItem { get { return Ref(ref m_AccessItem); } set { m_AccessItem = value; } }

        /// <summary>The inspection or review type, kept in the kind's own property (so not a column of its own).</summary>
        protected abstract ApplicationCheckType OwnType { get; set; }

        ApplicationCheckType ICheckTypeDetail.CheckType { get { return OwnType; } set { OwnType = value; } }

        /// <summary>"Inspection" or "Review", as the messages name the type.</summary>
        protected abstract string Kind { get; }

        public Result FindCheckType() {
            ApplicationCheckType type = OwnType;
            string code = type.Code.Trim();
            if (code.Length > 0) {
                int applicationType = type.ApplicationType.ApplicationTypeKey;
                if (applicationType <= 1) applicationType = type.AddOnProcessState.ApplicationType.ApplicationTypeKey;
                ApplicationCheckType found = type.FindByCode(applicationType, code);
                if (found == null) return new Result(1, ResultSeverity.Error, "Invalid " + Kind.ToLowerInvariant() + " type " + code + ".");
                OwnType = found;
            } else if (Converter.CastToInt(type.PrimaryKey) <= 1) {
                return new Result(1, ResultSeverity.Error, ApplicationCheckType.AType(Kind) + " is required.");
            }
            return Result.Success;
        }

        protected override Result CheckBeforeSave(bool adding) {
            Result result = FindCheckType();
            return result.HasFailed ? result : DetailTypeRules.Formula(AddOnConditionFormula);
        }
    }

    /// <summary>The look-ups the detail types share.</summary>
    internal static class DetailTypeRules {
        /// <summary>A condition formula typed as its display name is found by it, unless it has its key
        /// (the formula popup gives it); a blank one is none.</summary>
        internal static Result Formula(IEventHandler formula) {
            string name = (formula.HandlerDisplayName ?? "").Trim();
            if (name.Length == 0 || formula.HandlerKey > 1) return Result.Success;
            if (formula.LoadByID().IsNoDataFound) return new Result(1, ResultSeverity.Error, "Invalid condition formula " + name + ".");
            return Result.Success;
        }
    }
}
