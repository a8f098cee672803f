using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface IFeeGroup : IComponent, IComponentCode {
        string Description { get; set; }
        Result GetFeeGroupsByApplicationType(ref DataSet ds, string appTypeId);
    }

    /// <summary>A fee group of the (legacy) fee schedule tree (natural ID: code).</summary>
    public class FeeGroup : CheckedComponent, IFeeGroup {
        private string m_Code, m_Description;

        public FeeGroup() : base("FeeGroupKey", "Code") { }

        public int FeeGroupKey { get; set; }
        public string Code { get { return m_Code ?? ""; } set { m_Code = value; } }
        public string Description { get { return m_Description ?? ""; } set { m_Description = value; } }

        /// <summary>
        /// The fee groups for the fee schedule tree of an application type, as a table of code (column 0)
        /// and description (column 1), ordered by code; NoDataFound when there are none. A group is not tied
        /// to an application type, so every group is listed whatever the application type.
        /// </summary>
        public Result GetFeeGroupsByApplicationType(ref DataSet ds, string appTypeId) {
            var table = new DataTable("FeeGroup");
            table.Columns.Add("Code", typeof(string));
            table.Columns.Add("Description", typeof(string));
            foreach (Dictionary<string, object> row in Store.Table(typeof(FeeGroup).FullName).Values.OrderBy(r => Converter.CastToString(Value(r, "Code"))))
                table.Rows.Add(Converter.CastToString(Value(row, "Code")), Converter.CastToString(Value(row, "Description")));
            ds = new DataSet();
            ds.Tables.Add(table);
            return table.Rows.Count == 0 ? Result.NoDataFound : Result.Success;
        }

        /// <summary>Refuses a group without a code and a second group of the same code.</summary>
        protected override Result CheckBeforeSave(bool adding) {
            if (Code.Trim().Length == 0) return new Result(1, ResultSeverity.Error, "A fee group needs a code.");
            var other = new FeeGroup { Code = Code };
            if (other.LoadByID().IsSuccess && other.IsLoaded && other.FeeGroupKey != FeeGroupKey)
                return new Result(1, ResultSeverity.Error, "Fee Group " + Code.Trim() + " already exists.");
            return Result.Success;
        }

        private static object Value(Dictionary<string, object> row, string column) {
            object value;
            return row.TryGetValue(column, out value) ? value : null;
        }
    }
}
