using System;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    /// <summary>An review type in a code violation group (natural ID: review type and group code).</summary>
    public interface IReviewTypeCodeViolationGroup : IComponent {
        int ReviewTypeCodeViolationGroupKey { get; set; }
        IReviewType ReviewType { get; set; }
        ICodeViolationGroup CodeViolationGroup { get; set; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }
    }

    public interface IReviewTypeCodeViolationGroupCollection : IComponentCollection {
        /// <summary>Loads the links of the review types of an application type.</summary>
        Result LoadByAppType(int appTypeKey);
    }

    public class ReviewTypeCodeViolationGroup : Component, IReviewTypeCodeViolationGroup {
        private IReviewType m_ReviewType;
        private ICodeViolationGroup m_CodeViolationGroup;

        public ReviewTypeCodeViolationGroup() : base("ReviewTypeCodeViolationGroupKey", "ReviewType", "CodeViolationGroup") { }

        public int ReviewTypeCodeViolationGroupKey { get; set; }
        public IReviewType ReviewType { get { return Ref(ref m_ReviewType); } set { m_ReviewType = value; } }
        public ICodeViolationGroup CodeViolationGroup { get { return Ref(ref m_CodeViolationGroup); } set { m_CodeViolationGroup = value; } }
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpireDate { get; set; }

        /// <summary>Loads by the review type (key) and the code violation group, found by its code.</summary>
        public override Result LoadByID() {
            if (ReviewType.ReviewTypeKey <= 1 || !FindGroup()) return Result.NoDataFound;
            return base.LoadByID();
        }

        /// <summary>The group is typed as a code: it is found by it. One link per review type and group.</summary>
        public override Result Add() {
            Result result = Check();
            return result.HasFailed ? result : base.Add();
        }

        public override Result Update() {
            Result result = Check();
            return result.HasFailed ? result : base.Update();
        }

        private Result Check() {
            if (ReviewType.ReviewTypeKey <= 1) return new Result(1, ResultSeverity.Error, "The link needs a review type.");
            if (!FindGroup()) return new Result(1, ResultSeverity.Error, "Unable to find Code Violation Group " + CodeViolationGroup.Code + ".");
            var others = new ReviewTypeCodeViolationGroupCollection();
            others.Load();
            if (others.Cast<IReviewTypeCodeViolationGroup>().Any(o => o.ReviewTypeCodeViolationGroupKey != ReviewTypeCodeViolationGroupKey
                    && o.ReviewType.ReviewTypeKey == ReviewType.ReviewTypeKey
                    && Converter.CastToInt(o.CodeViolationGroup.PrimaryKey) == Converter.CastToInt(CodeViolationGroup.PrimaryKey)))
                return new Result(1, ResultSeverity.Error, "The Review Type " + ReviewType.Code + " already exist in Code Violation Group " + CodeViolationGroup.Code + ".");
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

    public class ReviewTypeCodeViolationGroupCollection : ComponentCollection<IReviewTypeCodeViolationGroup>, IReviewTypeCodeViolationGroupCollection {
        /// <summary>Keeps the links whose review type belongs to the application type; NoDataFound when none.</summary>
        public Result LoadByAppType(int appTypeKey) {
            Result result = Load();
            if (result.HasFailed) return result;
            foreach (IReviewTypeCodeViolationGroup link in this.Cast<IReviewTypeCodeViolationGroup>().ToList())
                if (Converter.CastToInt(link.ReviewType.ApplicationType.PrimaryKey) != appTypeKey) Remove(link);
            return Count == 0 ? Result.NoDataFound : Result.Success;
        }
    }
}
