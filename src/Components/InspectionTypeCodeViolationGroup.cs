using System;
using System.Linq;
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

    public class InspectionTypeCodeViolationGroup : Component, IInspectionTypeCodeViolationGroup {
        private IInspectionType m_InspectionType;
        private ICodeViolationGroup m_CodeViolationGroup;

        public InspectionTypeCodeViolationGroup() : base("InspectionTypeCodeViolationGroupKey", "InspectionType", "CodeViolationGroup") { }

        public int InspectionTypeCodeViolationGroupKey { get; set; }
        public IInspectionType InspectionType { get { return Ref(ref m_InspectionType); } set { m_InspectionType = value; } }
        public ICodeViolationGroup CodeViolationGroup { get { return Ref(ref m_CodeViolationGroup); } set { m_CodeViolationGroup = value; } }
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpireDate { get; set; }

        /// <summary>Loads by the inspection type (key) and the code violation group, found by its code.</summary>
        public override Result LoadByID() {
            if (InspectionType.InspectionTypeKey <= 1 || !FindGroup()) return Result.NoDataFound;
            return base.LoadByID();
        }

        /// <summary>The group is typed as a code: it is found by it. One link per inspection type and group.</summary>
        public override Result Add() {
            Result result = Check();
            return result.HasFailed ? result : base.Add();
        }

        public override Result Update() {
            Result result = Check();
            return result.HasFailed ? result : base.Update();
        }

        private Result Check() {
            if (InspectionType.InspectionTypeKey <= 1) return new Result(1, ResultSeverity.Error, "The link needs an inspection type.");
            if (!FindGroup()) return new Result(1, ResultSeverity.Error, "Unable to find Code Violation Group " + CodeViolationGroup.Code + ".");
            var others = new InspectionTypeCodeViolationGroupCollection();
            others.Load();
            if (others.Cast<IInspectionTypeCodeViolationGroup>().Any(o => o.InspectionTypeCodeViolationGroupKey != InspectionTypeCodeViolationGroupKey
                    && o.InspectionType.InspectionTypeKey == InspectionType.InspectionTypeKey
                    && Converter.CastToInt(o.CodeViolationGroup.PrimaryKey) == Converter.CastToInt(CodeViolationGroup.PrimaryKey)))
                return new Result(1, ResultSeverity.Error, "The Inspection Type " + InspectionType.Code + " already exist in Code Violation Group " + CodeViolationGroup.Code + ".");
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

    public class InspectionTypeCodeViolationGroupCollection : ComponentCollection<IInspectionTypeCodeViolationGroup>, IInspectionTypeCodeViolationGroupCollection {
        /// <summary>Keeps the links whose inspection type belongs to the application type; NoDataFound when none.</summary>
        public Result LoadByAppType(int appTypeKey) {
            Result result = Load();
            if (result.HasFailed) return result;
            foreach (IInspectionTypeCodeViolationGroup link in this.Cast<IInspectionTypeCodeViolationGroup>().ToList())
                if (Converter.CastToInt(link.InspectionType.ApplicationType.PrimaryKey) != appTypeKey) Remove(link);
            return Count == 0 ? Result.NoDataFound : Result.Success;
        }
    }
}
