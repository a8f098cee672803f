using System;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    /// <summary>An inspection or review type in a code violation group (natural ID: the type and the group
    /// code). The group is typed as a code: it is found by it. One link per type and group.</summary>
    public abstract class TypeCodeViolationGroup<T> : CheckedComponent where T : class, IComponent, IComponentCode {
        private T m_Type;
        private ICodeViolationGroup m_CodeViolationGroup;
        private readonly string m_typeProperty, m_kind;

        /// <param name="keyProperty">the key property ("InspectionTypeCodeViolationGroupKey")</param>
        /// <param name="typeProperty">the property that holds the type ("InspectionType")</param>
        /// <param name="kind">"Inspection" or "Review", as the messages name the type</param>
        protected TypeCodeViolationGroup(string keyProperty, string typeProperty, string kind)
            : base(keyProperty, typeProperty, "CodeViolationGroup") {
            m_typeProperty = typeProperty;
            m_kind = kind;
        }

        /// <summary>The type, which the derived class shows under its own name.</summary>
        protected T LinkedType { get { return Ref(ref m_Type); } set { m_Type = value; } }

        public ICodeViolationGroup CodeViolationGroup { get { return Ref(ref m_CodeViolationGroup); } set { m_CodeViolationGroup = value; } }
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpireDate { get; set; }

        private int TypeKey { get { return Converter.CastToInt(LinkedType.PrimaryKey); } }

        /// <summary>Loads by the type (key) and the code violation group, found by its code.</summary>
        public override Result LoadByID() {
            if (TypeKey <= 1 || !FindGroup()) return Result.NoDataFound;
            return base.LoadByID();
        }

        protected override Result CheckBeforeSave(bool adding) {
            if (TypeKey <= 1) return new Result(1, ResultSeverity.Error, "The link needs " + ApplicationCheckType.AType(m_kind).ToLowerInvariant() + ".");
            if (!FindGroup()) return new Result(1, ResultSeverity.Error, "Unable to find Code Violation Group " + CodeViolationGroup.Code + ".");
            if (FilterLinks.IsDuplicate(TableName, Key, m_typeProperty, TypeKey, "CodeViolationGroup", Converter.CastToInt(CodeViolationGroup.PrimaryKey)))
                return new Result(1, ResultSeverity.Error, "The " + m_kind + " Type " + LinkedType.Code + " already exist in Code Violation Group " + CodeViolationGroup.Code + ".");
            return Result.Success;
        }

        /// <summary>Takes the stored group of CodeViolationGroup.Code (when a code is given); false when none.</summary>
        private bool FindGroup() {
            string code = CodeViolationGroup.Code.Trim();
            if (code.Length == 0) return Converter.CastToInt(CodeViolationGroup.PrimaryKey) > 1;
            var group = new CodeViolationGroup { Code = code };
            if (!group.LoadByID().IsSuccess || !group.IsLoaded) return false;
            CodeViolationGroup = group;
            return true;
        }
    }

    /// <summary>The links of a kind of type to code violation groups.</summary>
    public abstract class TypeCodeViolationGroupCollection<T> : ComponentCollection<T> where T : class, IComponent {
        /// <summary>The application type of a link's type.</summary>
        protected abstract IApplicationType ApplicationTypeOf(T link);

        /// <summary>Keeps the links whose type belongs to the application type; NoDataFound when none.</summary>
        public Result LoadByAppType(int appTypeKey) {
            Result result = Load();
            if (result.HasFailed) return result;
            foreach (T link in this.Cast<T>().ToList())
                if (Converter.CastToInt(ApplicationTypeOf(link).PrimaryKey) != appTypeKey) Remove(link);
            return Count == 0 ? Result.NoDataFound : Result.Success;
        }
    }
}
