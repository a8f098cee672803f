using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface IWorkType : IComponent, IComponentCode {
        string Description { get; set; }
        DateTime EffectiveDate { get; set; }
        DateTime ExpireDate { get; set; }
    }

    /// <summary>A work type code (filter code of work groups). Its code is unique; it cannot be
    /// deleted while a filter group lists it.</summary>
    public class WorkType : Component, IWorkType {
        public WorkType() : base("WorkTypeKey", "Code") { }

        public int WorkTypeKey { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpireDate { get; set; }

        /// <summary>The callers key the table by its code: with a code set, the row is found by it.</summary>
        public override Result LoadByKey() {
            return string.IsNullOrWhiteSpace(Code) ? base.LoadByKey() : LoadByID();
        }

        public override Result Add() {
            Result result = FilterLinks.CheckCode(TableName, 0, Code, "Work type");
            return result.IsSuccess ? base.Add() : result;
        }

        public override Result Update() {
            Result result = FilterLinks.CheckCode(TableName, WorkTypeKey, Code, "Work type");
            return result.IsSuccess ? base.Update() : result;
        }

        public override Result Delete() {
            string group;
            if (WorkTypeKey > 1 && FilterLinks.IsLinked(typeof(WorkTypeGroupLink).FullName, "WorkType", WorkTypeKey, out group))
                return FilterLinks.Error("Work type " + Code + " is listed in filter group " + group + ". Remove it from the group first.");
            return base.Delete();
        }
    }

    /// <summary>The work types the filter-code popup lists; FindByKey takes a code as well as a key.</summary>
    public class WorkTypeCollection : ComponentCollection<IWorkType>, IComponentCollection {
        public new Result FindByKey(object key, ref IComponent found) {
            found = key is string ? FilterLinks.ByCode(this, (string)key) : null;
            return found != null ? Result.Success : base.FindByKey(key, ref found);
        }
    }
}
