// Stand-in for the missing platform's query terms (namespace Welririx.Core.Data): conditions by
// "Entity.Property.Path", evaluated over the stored components. Written from the callers in src/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Welririx.Core.Data {

    public enum ComparisonOperator {
        Equal, Equals = Equal, NotEqual, GreaterThan, GreaterThanOrEqual, LessThan, LessThanOrEqual,
        LessThanOrEquals = LessThanOrEqual, IsLike, Like = IsLike, IsNull, Null = IsNull, IsNotNull, NotInList
    }

    public enum Concatinator { None, And, AND = And, Or, OR = Or }

    public enum OrderByDirection { Ascend, Descend }

    /// <summary>One condition, or (with two arguments) one order-by term.</summary>
    public class IDOperativeByCommonID {
        public IDOperativeByCommonID(string dataset, string commonId) : this(dataset, commonId, ComparisonOperator.Equal, null) { }

        public IDOperativeByCommonID(string dataset, string commonId, ComparisonOperator op, object value) {
            Dataset = dataset; CommonID = commonId; Operator = op; Value = value;
        }

        public string Dataset { get; set; }
        public string CommonID { get; set; }
        public ComparisonOperator Operator { get; set; }
        public object Value { get; set; }
        public OrderByDirection Direction { get; set; }

        /// <summary>True when any value the path reaches on the component satisfies the condition.</summary>
        public virtual bool Matches(object component) {
            List<object> values = PathValues(component, CommonID);
            switch (Operator) {
                case ComparisonOperator.IsNull: return values.Count == 0 || values.Any(IsNullValue);
                case ComparisonOperator.IsNotNull: return values.Any(v => !IsNullValue(v));
                case ComparisonOperator.NotEqual: return !values.Any(v => Compare(v, Value) == 0);
                case ComparisonOperator.NotInList: {
                    var list = (Value is string ? ((string)Value).Split(',') : ((IEnumerable)Value).Cast<object>()).ToList();
                    return !values.Any(v => list.Any(l => Compare(v, l) == 0));
                }
            }
            return values.Any(v => Test(v));
        }

        private bool Test(object v) {
            if (IsNullValue(v)) return false;
            switch (Operator) {
                case ComparisonOperator.Equal: return Compare(v, Value) == 0;
                case ComparisonOperator.GreaterThan: return Compare(v, Value) > 0;
                case ComparisonOperator.GreaterThanOrEqual: return Compare(v, Value) >= 0;
                case ComparisonOperator.LessThan: return Compare(v, Value) < 0;
                case ComparisonOperator.LessThanOrEqual: return Compare(v, Value) <= 0;
                case ComparisonOperator.IsLike:
                    string pattern = "^" + Regex.Escape(Converter.CastToString(Value)).Replace("%", ".*").Replace("_", ".").Replace("\\*", ".*") + "$";
                    return Regex.IsMatch(Converter.CastToString(v), pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }
            return false;
        }

        private static bool IsNullValue(object v) {
            if (v is Business.IComponent) return Converter.CastToInt(((Business.IComponent)v).PrimaryKey) <= 1;
            return v == null || (v is string && ((string)v).Length == 0) || (v is DateTime && (DateTime)v == DateTime.MinValue);
        }

        /// <summary>Compares a stored value with a query value, converting the query value to the stored type.
        /// A component compares by its key with a number, else by its code.</summary>
        public static int Compare(object stored, object value) {
            var comp = stored as Business.IComponent;
            if (comp != null) {
                int n;
                if (value is int || value is long || value is short || (value is string && int.TryParse((string)value, out n))) stored = Converter.CastToInt(comp.PrimaryKey);
                else stored = comp is Business.IComponentCode ? ((Business.IComponentCode)comp).Code : Converter.CastToString(comp.PrimaryKey);
            }
            if (stored == null || value == null) return stored == null && value == null ? 0 : stored == null ? -1 : 1;
            if (stored is string || value is string && !(stored is IConvertible)) return string.Compare(Converter.CastToString(stored).Trim(), Converter.CastToString(value).Trim(), StringComparison.OrdinalIgnoreCase);
            try {
                object v = Converter.ChangeType(value, stored.GetType());
                return ((IComparable)stored).CompareTo(v);
            } catch (Exception) {
                return string.Compare(Converter.CastToString(stored), Converter.CastToString(value), StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>The values "Entity.A.B" reaches from a component (the entity name is passed over);
        /// a collection on the way gives the values of each of its items.</summary>
        public static List<object> PathValues(object component, string commonId) {
            var current = new List<object> { component };
            string[] parts = commonId.Split('.');
            for (int i = 1; i < parts.Length; i++) {
                var next = new List<object>();
                foreach (object o in current) {
                    if (o == null) continue;
                    var p = Business.Component.FindProperty(o.GetType(), parts[i]);
                    if (p == null) {
                        // a key named in the path but held by the component itself ("X.UseTypeKey.ApplicationTypeKey")
                        if (i == parts.Length - 1 || o is string) continue;
                        next.Add(o);
                        continue;
                    }
                    object v = p.GetValue(o, null);
                    if (v is IEnumerable && !(v is string)) next.AddRange(((IEnumerable)v).Cast<object>());
                    else next.Add(v);
                }
                current = next;
            }
            return current;
        }
    }

    /// <summary>A parenthesised group of conditions.</summary>
    public class IDOpNestCollection : IDOperativeByCommonID {
        public IDOpNestCollection(DBOperativeCollection inner, Concatinator innerJoin, Concatinator outerJoin) : base(null, null) {
            Inner = inner; InnerJoin = innerJoin; OuterJoin = outerJoin;
        }

        public DBOperativeCollection Inner { get; private set; }
        public Concatinator InnerJoin { get; private set; }
        public Concatinator OuterJoin { get; private set; }

        public override bool Matches(object component) { return Inner.Matches(component, InnerJoin); }
    }

    /// <summary>Conditions joined by AND / OR (AND binds first).</summary>
    public class DBOperativeCollection : CollectionBase {
        private readonly List<Concatinator> m_joins = new List<Concatinator>();

        public IDOperativeByCommonID this[int index] { get { return (IDOperativeByCommonID)List[index]; } }

        public int Add(IDOperativeByCommonID op) {
            return Add(op, op is IDOpNestCollection && ((IDOpNestCollection)op).OuterJoin != Concatinator.None ? ((IDOpNestCollection)op).OuterJoin : Concatinator.None);
        }

        public int Add(IDOperativeByCommonID op, Concatinator join) {
            m_joins.Add(join);
            return List.Add(op);
        }

        protected override void OnRemoveComplete(int index, object value) { m_joins.RemoveAt(index); }

        protected override void OnClearComplete() { m_joins.Clear(); }

        public bool Matches(object component) { return Matches(component, Concatinator.And); }

        public bool Matches(object component, Concatinator defaultJoin) {
            bool any = false, run = true;
            for (int i = 0; i < Count; i++) {
                Concatinator join = m_joins[i] == Concatinator.None ? defaultJoin : m_joins[i];
                if (i > 0 && join == Concatinator.Or) { any |= run; run = true; }
                run &= this[i].Matches(component);
            }
            return Count == 0 || any || run;
        }
    }
}

namespace Welririx.Core.Data.Paging {
    /// <summary>A page of query results.</summary>
    public class DataTablePager : System.Data.DataTable { }
}
