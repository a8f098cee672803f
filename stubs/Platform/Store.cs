// Stand-in for the missing platform's database: a process-wide in-memory store of rows,
// optionally kept in a text file (one row a line). Written from the callers in src/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Welririx.Core.Business {

    /// <summary>
    /// Rows by table (component class name) and key. Keys are handed out from 2 upward; a key of 1
    /// or less means "none". A row maps property names to values; a component-valued property is
    /// kept as the referenced key.
    /// </summary>
    public static class Store {
        private static Dictionary<string, SortedDictionary<int, Dictionary<string, object>>> s_tables = NewTables();
        private static Dictionary<string, SortedDictionary<int, Dictionary<string, object>>> s_snapshot;
        private static int s_depth;

        /// <summary>The file the rows are read from and written back to; null keeps them in memory only.</summary>
        public static string DataFile { get; private set; }

        private static Dictionary<string, SortedDictionary<int, Dictionary<string, object>>> NewTables() {
            return new Dictionary<string, SortedDictionary<int, Dictionary<string, object>>>(StringComparer.Ordinal);
        }

        public static SortedDictionary<int, Dictionary<string, object>> Table(string name) {
            SortedDictionary<int, Dictionary<string, object>> t;
            if (!s_tables.TryGetValue(name, out t)) s_tables[name] = t = new SortedDictionary<int, Dictionary<string, object>>();
            return t;
        }

        public static int NextKey(string table) {
            var t = Table(table);
            return t.Count == 0 ? 2 : Math.Max(2, t.Keys.Max() + 1);
        }

        public static Dictionary<string, object> Get(string table, int key) {
            Dictionary<string, object> row;
            return Table(table).TryGetValue(key, out row) ? row : null;
        }

        public static void Put(string table, int key, Dictionary<string, object> row) { Table(table)[key] = row; }

        public static bool Remove(string table, int key) { return Table(table).Remove(key); }

        public static void Clear() { s_tables = NewTables(); s_snapshot = null; s_depth = 0; }

        #region Transactions
        public static void Begin() {
            if (s_depth++ == 0) s_snapshot = Copy(s_tables);
        }

        public static void Commit() {
            if (s_depth > 0 && --s_depth == 0) s_snapshot = null;
        }

        public static void RollBack() {
            if (s_depth == 0) return;
            s_tables = s_snapshot;
            s_snapshot = null;
            s_depth = 0;
        }

        private static Dictionary<string, SortedDictionary<int, Dictionary<string, object>>> Copy(Dictionary<string, SortedDictionary<int, Dictionary<string, object>>> tables) {
            var copy = NewTables();
            foreach (var t in tables) {
                var rows = new SortedDictionary<int, Dictionary<string, object>>();
                foreach (var r in t.Value) rows[r.Key] = new Dictionary<string, object>(r.Value);
                copy[t.Key] = rows;
            }
            return copy;
        }
        #endregion

        #region Data file
        /// <summary>Reads the rows of a data file (when it exists) and keeps it as the place to write to.</summary>
        public static void Open(string file) {
            Clear();
            DataFile = file;
            if (!File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file)) {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                string[] parts = line.Split('\t');
                var row = new Dictionary<string, object>();
                for (int i = 2; i < parts.Length; i++) {
                    int eq = parts[i].IndexOf('=');
                    if (eq > 0) row[parts[i].Substring(0, eq)] = Unescape(parts[i].Substring(eq + 1));
                }
                Put(parts[0], int.Parse(parts[1], CultureInfo.InvariantCulture), row);
            }
        }

        /// <summary>Writes all rows back to the data file, as a database keeps its rows.</summary>
        public static void Save() {
            if (DataFile == null || s_depth > 0) return;
            var sb = new StringBuilder();
            foreach (var t in s_tables.OrderBy(t => t.Key, StringComparer.Ordinal))
                foreach (var r in t.Value) {
                    sb.Append(t.Key).Append('\t').Append(r.Key.ToString(CultureInfo.InvariantCulture));
                    foreach (var v in r.Value.Where(v => v.Value != null))
                        sb.Append('\t').Append(v.Key).Append('=').Append(Escape(Format(v.Value)));
                    sb.Append('\n');
                }
            File.WriteAllText(DataFile, sb.ToString());
        }

        private static string Format(object value) {
            if (value is DateTime) return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            if (value is Enum) return value.ToString();
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        private static string Unescape(string s) {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++) {
                if (s[i] == '\\' && i + 1 < s.Length) {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                } else sb.Append(s[i]);
            }
            return sb.ToString();
        }
        #endregion
    }
}
