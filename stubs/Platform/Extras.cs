// Stand-in for the missing platform's smaller pieces: enumeration texts, result-code constants,
// the query builder over the store. Written from the callers in src/; not the maker's code.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;

namespace Welririx.Core {

    /// <summary>Maps enum values to the texts shown in drop-downs ("ConditionApproval" shows as "Condition Approval").</summary>
    public class EnumerationUtil {
        private readonly Type m_type;

        public EnumerationUtil(Type enumType) { m_type = enumType; }

        public string GetDisplayText(object enumValue) { return Display(Enum.GetName(m_type, enumValue) ?? Convert.ToString(enumValue)); }

        private static string Display(string name) { return Regex.Replace(name, "(?<=[a-z])(?=[A-Z])", " "); }

        /// <summary>The value whose name or display text is given.</summary>
        public static T GetValue<T>(string displayOrName) {
            foreach (string name in Enum.GetNames(typeof(T)))
                if (name.Equals(displayOrName, StringComparison.OrdinalIgnoreCase) || Display(name).Equals(displayOrName, StringComparison.OrdinalIgnoreCase))
                    return (T)Enum.Parse(typeof(T), name);
            return (T)Enum.Parse(typeof(T), displayOrName, true);
        }

        public IEnumerable<string> DisplayTexts { get { return Enum.GetNames(m_type).Select(Display); } }
    }

    public class EnumerationsConfig {
        public EnumerationUtil GetEnumerationUtil(Type enumType) { return new EnumerationUtil(enumType); }
    }

    public static class DBResults {
        public const long E_INVALIDVALUE = 2001;
    }

    public enum ResultSeverityId { Success = 0, Information = 1, Warning = 2, Error = 3, Critical = 4, Fatal = 5, Terminal = 6 }

    public enum EntityValueType { String, Integer, Decimal, Date, Boolean }
}

namespace CDRCommon {
    public static class Errors {
        public const long ERRORS_INVALID_NODE_SELECTION = 2101;
    }
}

namespace Welririx.CDR {
    public static class CDRPublication {
        /// <summary>Access ids of the formula publications.</summary>
        public enum PublicationKeys { USE_FORMULA_INSPECTIONCONDITION = 6900, USE_FORMULA_INSPTCONDITION = 6901, USE_FORMULA_INSP_CONDITION_TYPE_FORMULA = 6902 }
    }
}

namespace Welririx.Core.Data.Paging {
    public class DataSetPager {
        public DataSetPager() { Tables = new List<DataTablePager>(); }
        public List<DataTablePager> Tables { get; private set; }
    }
}

namespace Welririx.Core.Data {

    /// <summary>A query over the stored components: tables by name ("CDR.Use" + "ApplicationDetailType"),
    /// where-terms, selected columns ("Entity.Path") and order; run over the store.</summary>
    public class SqlBuilder {
        private readonly List<string> m_tables = new List<string>();
        private readonly List<string> m_columns = new List<string>();
        private readonly DBOperativeCollection m_orderBy = new DBOperativeCollection();
        private DBOperativeCollection m_wheres;
        private string m_dataset;

        public SqlBuilder(object provider) { }

        public void InitializeQuery() { m_tables.Clear(); m_columns.Clear(); m_orderBy.Clear(); m_wheres = null; }

        public void SetAllWhereOperatives(DBOperativeCollection wheres) { m_wheres = wheres; }

        /// <summary>The first table is the one the rows come from; "Table.Reference" tables are joins the paths already walk.</summary>
        public void AddTableToQuery(string dataset, string table) { m_tables.Add(table); if (m_dataset == null) m_dataset = dataset; }

        public void AddSelectColumn(string dataset, string commonId) { m_columns.Add(commonId); }

        public void AddOrderBy(string dataset, string commonId) { m_orderBy.Add(new IDOperativeByCommonID(dataset, commonId)); }

        private static readonly Dictionary<string, string> s_datasets = new Dictionary<string, string> { { "CDR.Use", "Welririx.CDR.Use." }, { "Billing", "Welririx.Billing." } };

        /// <summary>Runs the query: one row a component, one column a selected path (named by it, the first is the key). NoDataFound when no row.</summary>
        public Result ExecuteSql(out DataSetPager pager) {
            pager = new DataSetPager();
            var table = new DataTablePager();
            pager.Tables.Add(table);
            string prefix;
            Type type = m_tables.Count == 0 || !s_datasets.TryGetValue(m_dataset ?? "", out prefix) ? null : ServerApplication.FindType(prefix + m_tables[0]);
            if (type == null) return new Result(1, ResultSeverity.Error, "Unknown table " + (m_tables.Count > 0 ? m_tables[0] : "") + ".");
            foreach (string c in m_columns) table.Columns.Add(c, typeof(object));
            var aliases = m_columns.Select(c => new { Path = c, Column = DBColumnAttribute.Of(type, c) }).Where(a => a.Column != null && !table.Columns.Contains(a.Column)).ToList();
            foreach (var a in aliases) table.Columns.Add(a.Column, typeof(object));
            var list = (ComponentCollectionBase)Activator.CreateInstance(typeof(StoredRows<>).MakeGenericType(type));
            list.Load(null, m_wheres, m_orderBy);
            foreach (object item in list) {
                DataRow row = table.NewRow();
                foreach (string c in m_columns) row[c] = IDOperativeByCommonID.PathValues(item, c).FirstOrDefault() ?? DBNull.Value;
                foreach (var a in aliases) {
                    object v = row[a.Path];
                    row[a.Column] = v is IComponent ? ((IComponent)v).PrimaryKey : v;
                }
                table.Rows.Add(row);
            }
            return table.Rows.Count == 0 ? Result.NoDataFound : Result.Success;
        }

        private class StoredRows<T> : ComponentCollectionBase where T : IComponent {
            public StoredRows() : base(typeof(T)) { }
        }
    }

    /// <summary>The database column a component property is kept in, where code reads query rows by it
    /// (a reference property's column holds the referenced key).</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DBColumnAttribute : Attribute {
        public DBColumnAttribute(string name) { Name = name; }
        public string Name { get; private set; }

        /// <summary>The column of the property a selected path ("Entity.Prop") ends on; null when it names none.</summary>
        internal static string Of(Type type, string path) {
            System.Reflection.PropertyInfo p = null;
            foreach (string part in path.Split('.').Skip(1)) {
                p = type == null ? null : Component.FindProperty(type, part);
                type = p == null ? null : p.PropertyType;
            }
            var a = p == null ? null : (DBColumnAttribute)GetCustomAttribute(p, typeof(DBColumnAttribute));
            return a == null ? null : a.Name;
        }
    }
}
