// Stand-in for the missing platform's component contract (namespace Welririx.Core.Business): a
// generic base that loads and saves a component's properties in the in-memory Store.
// Written from the callers in src/; not the maker's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Welririx.Core.Data;

namespace Welririx.Core.Business {

    public interface IReadOnlyComponent {
        Result Load();
        Result Load(DBOperativeCollection wheres);
        Result Load(object ignored, DBOperativeCollection wheres, DBOperativeCollection orderBy);
        Result LoadByKey();
        Result LoadByID();
        Result Clear();
        bool IsLoaded { get; }
    }

    public interface IComponent : IReadOnlyComponent {
        Result Add();
        Result Update();
        Result Delete();
        Result BeginTransaction();
        Result BeginTransaction(string name);
        Result CommitTransaction();
        Result CommitTransaction(string name);
        Result RollBackTransaction();
        Result RollBackTransaction(string name);
        Result CheckInDatabase();
        void SetDirty();
        Result SetProperty(string bindPath, object value);
        string AddedBy { get; set; }
        DateTime AddedDateTime { get; set; }
        object PrimaryKey { get; set; }
        bool ProcessCollectionsRecursively { get; set; }
        bool IsEffective { get; }
        Welririx.Security.UserInfo UserInfo { get; }
    }

    public interface IComponentCollection : IComponent, IEnumerable {
        int Count { get; }
        Result Add(IComponent item);
        Result Remove(IComponent item);
        Result RemoveByKey(object key);
        Result FindByKey(object key, ref IComponent found);
        Result CopyFrom(IComponentCollection source);
        void SetOrderBy(string property, OrderByDirection direction);
    }

    public interface IComponentCode {
        string Code { get; set; }
    }

    /// <summary>
    /// A business component kept in the Store. Each class names its key property and its natural-ID
    /// properties; its public read/write properties of simple types are its columns, and a property
    /// holding another (single) component is kept as that component's key and loaded with it.
    /// </summary>
    public abstract class Component : IComponent {
        private const int MaxDepth = 3;
        private static readonly Dictionary<Type, PropertyInfo[]> s_columns = new Dictionary<Type, PropertyInfo[]>();
        private readonly Dictionary<string, IComponentCollection> m_children = new Dictionary<string, IComponentCollection>();
        private readonly Dictionary<string, int> m_childOwnerKeys = new Dictionary<string, int>();

        protected Component(string keyProperty, params string[] idProperties) {
            KeyProperty = keyProperty;
            IDProperties = idProperties ?? new string[0];
            foreach (PropertyInfo p in Columns(GetType()))
                if (p.PropertyType == typeof(string) && p.GetValue(this, null) == null) p.SetValue(this, NullDefault.StringDefault, null);
        }

        /// <summary>The property holding the key; null for a collection.</summary>
        protected string KeyProperty { get; private set; }

        /// <summary>The properties that make up the natural ID (LoadByID).</summary>
        protected string[] IDProperties { get; private set; }

        /// <summary>The table the rows are kept in.</summary>
        protected virtual string TableName { get { return GetType().FullName; } }

        public bool IsLoaded { get; protected set; }
        public string AddedBy { get; set; }
        public DateTime AddedDateTime { get; set; }
        public bool ProcessCollectionsRecursively { get; set; }
        public Welririx.Security.UserInfo UserInfo { get { return Welririx.Security.WelririxUser.Current.UserInfo; } }

        public object PrimaryKey {
            get { return KeyProperty == null ? null : GetType().GetProperty(KeyProperty).GetValue(this, null); }
            set { if (KeyProperty != null) GetType().GetProperty(KeyProperty).SetValue(this, Converter.CastToInt(value), null); }
        }

        protected int Key { get { return Converter.CastToInt(PrimaryKey); } set { PrimaryKey = value; } }

        /// <summary>True while today lies between the effective date and the expiry date (where the component has them).</summary>
        public virtual bool IsEffective {
            get {
                DateTime today = ServerApplication.GetDateToday();
                object eff = Prop("EffectiveDate"), exp = Prop("ExpireDate") ?? Prop("ExpirationDate");
                if (eff is DateTime && (DateTime)eff != DateTime.MinValue && (DateTime)eff > today) return false;
                if (exp is DateTime && (DateTime)exp != DateTime.MinValue && (DateTime)exp < today) return false;
                return true;
            }
        }

        private object Prop(string name) {
            PropertyInfo p = GetType().GetProperty(name);
            return p == null ? null : p.GetValue(this, null);
        }

        #region Columns
        public static bool IsSimpleType(Type t) { return IsSimple(t); }

        internal static bool IsSimple(Type t) {
            t = Nullable.GetUnderlyingType(t) ?? t;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime);
        }

        internal static bool IsReference(Type t) {
            return typeof(IComponent).IsAssignableFrom(t) && !typeof(IComponentCollection).IsAssignableFrom(t);
        }

        /// <summary>The stored properties of a component class.</summary>
        protected internal static PropertyInfo[] Columns(Type type) {
            lock (s_columns) {
                PropertyInfo[] cols;
                if (!s_columns.TryGetValue(type, out cols)) {
                    cols = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                        .Where(p => p.CanRead && p.CanWrite && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0)
                        .Where(p => p.DeclaringType != typeof(Component) || p.Name == "AddedBy" || p.Name == "AddedDateTime")
                        .Where(p => p.DeclaringType != typeof(ComponentCollectionBase))
                        .Where(p => IsSimple(p.PropertyType) || IsReference(p.PropertyType))
                        .GroupBy(p => p.Name).Select(g => g.First()).ToArray();
                    s_columns[type] = cols;
                }
                return cols;
            }
        }

        /// <summary>The component a reference property holds, created when it is empty.</summary>
        protected internal IComponent Reference(PropertyInfo p) {
            var c = (IComponent)p.GetValue(this, null);
            if (c == null) {
                Type t = ServerApplication.FindImplementation(p.PropertyType);
                if (t == null) return null;
                c = (IComponent)Activator.CreateInstance(t);
                p.SetValue(this, c, null);
            }
            return c;
        }

        /// <summary>Lazily creates the component of a reference property (for use in property getters); one set
        /// by its key alone is loaded when read, so that its fields are those of its row.</summary>
        protected T Ref<T>(ref T field) where T : class {
            if (field == null) field = ServerApplication.NewComponent<T>();
            var c = field as Component;
            if (c != null && !c.IsLoaded && c.Key > 1) c.LoadByKey(0);
            return field;
        }

        /// <summary>A child collection loaded by this component's key (empty while the key is 1 or less).</summary>
        protected T Child<T>(string name, Action<T> link) where T : class, IComponentCollection {
            IComponentCollection c;
            int owner;
            if (!m_children.TryGetValue(name, out c) || !m_childOwnerKeys.TryGetValue(name, out owner) || owner != Key) {
                c = ServerApplication.NewComponent<T>();
                link((T)c);
                if (Key > 1) c.Load();
                m_children[name] = c;
                m_childOwnerKeys[name] = Key;
            }
            return (T)c;
        }

        internal Dictionary<string, object> ToRow() {
            var row = new Dictionary<string, object>();
            foreach (PropertyInfo p in Columns(GetType())) {
                object v = p.GetValue(this, null);
                if (IsReference(p.PropertyType)) v = v == null ? 1 : Math.Max(1, Converter.CastToInt(((IComponent)v).PrimaryKey));
                row[p.Name] = v;
            }
            return row;
        }

        internal void FromRow(int key, Dictionary<string, object> row, int depth) {
            foreach (PropertyInfo p in Columns(GetType())) {
                object v;
                row.TryGetValue(p.Name, out v);
                if (IsReference(p.PropertyType)) {
                    // a fresh component: the one held before may be shared with another component
                    Type t = ServerApplication.FindImplementation(p.PropertyType);
                    if (t == null) continue;
                    var c = (IComponent)Activator.CreateInstance(t);
                    int refKey = Converter.CastToInt(v);
                    c.PrimaryKey = refKey;
                    if (refKey > 1 && depth < MaxDepth && c is Component) ((Component)c).LoadByKey(depth + 1);
                    p.SetValue(this, c, null);
                } else {
                    p.SetValue(this, v == null && p.PropertyType == typeof(string) ? NullDefault.StringDefault : Converter.ChangeType(v, p.PropertyType), null);
                }
            }
            Key = key;
            m_children.Clear();
            IsLoaded = true;
        }
        #endregion

        #region Loading
        /// <summary>Loads by the key; while the key is unset (1 or less), by the natural ID fields that are set.</summary>
        public virtual Result LoadByKey() { return Key > 1 ? LoadByKey(0) : LoadByID(); }

        internal Result LoadByKey(int depth) {
            int key = Key;
            Dictionary<string, object> row = key > 1 ? Store.Get(TableName, key) : null;
            if (row == null) return Result.NoDataFound;
            FromRow(key, row, depth);
            return Result.Success;
        }

        /// <summary>Loads by the natural ID properties: an empty value matches only rows where it is empty too (an
        /// empty code finds none); a reference not given (key 1 or less) matches any row.</summary>
        public virtual Result LoadByID() {
            if (IDProperties.Length == 0) return Key > 1 ? LoadByKey(0) : Result.NoDataFound;
            PropertyInfo[] ps = IDProperties.Select(n => GetType().GetProperty(n)).ToArray();
            var wanted = ps.Select(p => IDValue(p, p.GetValue(this, null))).ToArray();
            if (wanted.All(w => w == null)) return Result.NoDataFound;
            foreach (var r in Store.Table(TableName)) {
                bool match = true;
                for (int i = 0; i < IDProperties.Length && match; i++) {
                    if (wanted[i] == null && IsReference(ps[i].PropertyType)) continue;
                    object stored;
                    r.Value.TryGetValue(IDProperties[i], out stored);
                    stored = IDValue(ps[i], stored);
                    match = wanted[i] == null || stored == null ? wanted[i] == stored : IDOperativeByCommonID.Compare(stored, wanted[i]) == 0;
                }
                if (match) { FromRow(r.Key, r.Value, 0); return Result.Success; }
            }
            return Result.NoDataFound;
        }

        /// <summary>An ID field's value (a reference, held or stored, as its key); null when it is unset (empty, 0,
        /// or a reference with key 1 or less).</summary>
        private static object IDValue(PropertyInfo p, object v) {
            if (IsReference(p.PropertyType)) {
                int key = Converter.CastToInt(v is IComponent ? ((IComponent)v).PrimaryKey : v);
                return key > 1 ? (object)key : null;
            }
            v = Converter.ChangeType(v, p.PropertyType);
            if (v == null || (v is string && ((string)v).Trim().Length == 0) || (v.GetType().IsValueType && !(v is Enum) && v.Equals(Activator.CreateInstance(v.GetType())))) return null;
            return v;
        }

        /// <summary>Loads by what identifies the component: its key when set, else its natural ID.</summary>
        public virtual Result Load() {
            return Key > 1 ? LoadByKey() : LoadByID();
        }

        public virtual Result Load(DBOperativeCollection wheres) { return Load(null, wheres, null); }

        public virtual Result Load(object ignored, DBOperativeCollection wheres, DBOperativeCollection orderBy) {
            foreach (var r in Store.Table(TableName)) {
                var candidate = (Component)Activator.CreateInstance(GetType());
                candidate.FromRow(r.Key, r.Value, 0);
                if (wheres == null || wheres.Matches(candidate)) { FromRow(r.Key, r.Value, 0); return Result.Success; }
            }
            return Result.NoDataFound;
        }

        /// <summary>NoDataFound when no stored row has this component's natural ID (or key).</summary>
        public virtual Result CheckInDatabase() {
            var probe = (Component)Activator.CreateInstance(GetType());
            probe.PrimaryKey = PrimaryKey;
            foreach (string n in IDProperties) {
                PropertyInfo p = GetType().GetProperty(n);
                if (IsReference(p.PropertyType)) probe.Reference(p).PrimaryKey = ((IComponent)p.GetValue(this, null) ?? probe.Reference(p)).PrimaryKey;
                else p.SetValue(probe, p.GetValue(this, null), null);
            }
            return IDProperties.Length > 0 ? probe.LoadByID() : probe.LoadByKey();
        }

        /// <summary>Back to an empty, unloaded component (references let go: their getters make new empty ones).</summary>
        public virtual Result Clear() {
            foreach (PropertyInfo p in Columns(GetType())) {
                if (IsReference(p.PropertyType)) p.SetValue(this, null, null);
                else p.SetValue(this, p.PropertyType.IsValueType ? Activator.CreateInstance(p.PropertyType) : p.PropertyType == typeof(string) ? NullDefault.StringDefault : null, null);
            }
            m_children.Clear();
            IsLoaded = false;
            return Result.Success;
        }
        #endregion

        #region Saving
        public virtual Result Add() {
            if (KeyProperty == null) return new Result(1, ResultSeverity.Error, GetType().Name + " has no key.");
            int key = Store.NextKey(TableName);
            Key = key;
            if (string.IsNullOrEmpty(AddedBy)) AddedBy = Welririx.Security.WelririxUser.Current.UserName;
            if (AddedDateTime == DateTime.MinValue) AddedDateTime = ServerApplication.GetDateNow();
            Store.Put(TableName, key, ToRow());
            IsLoaded = true;
            return SaveChildren();
        }

        public virtual Result Update() {
            if (Key <= 1 || Store.Get(TableName, Key) == null) return Result.NoDataFound;
            Store.Put(TableName, Key, ToRow());
            IsLoaded = true;
            return SaveChildren();
        }

        public virtual Result Delete() {
            if (Key <= 1 || !Store.Remove(TableName, Key)) return Result.NoDataFound;
            IsLoaded = false;
            return Result.Success;
        }

        /// <summary>With ProcessCollectionsRecursively, the child collections are saved with their parent.</summary>
        private Result SaveChildren() {
            Result result = Result.Success;
            if (!ProcessCollectionsRecursively) return result;
            foreach (IComponentCollection c in m_children.Values) result += c.Update();
            return result;
        }

        public void SetDirty() { }

        public Result BeginTransaction() { Store.Begin(); return Result.Success; }
        public Result BeginTransaction(string name) { return BeginTransaction(); }
        public Result CommitTransaction() { Store.Commit(); return Result.Success; }
        public Result CommitTransaction(string name) { return CommitTransaction(); }
        public Result RollBackTransaction() { Store.RollBack(); return Result.Success; }
        public Result RollBackTransaction(string name) { return RollBackTransaction(); }
        #endregion

        #region Cloning
        /// <summary>Copies the component as a new row, and below it the child collections the rule names
        /// (items passing its Filter). The reference properties a rule lists are pointed at the copies made
        /// in the same cloning, once all are made; one to a copy still to come of the copy's own class (a
        /// milestone's later default next milestone) is left empty until then.</summary>
        public IComponent Clone(CloningRule rule) {
            Result result;
            return Clone(rule, out result);
        }

        /// <summary>Clone, with the result that tells why no copy was made.</summary>
        public IComponent Clone(CloningRule rule, out Result result) {
            var copies = new Dictionary<string, IComponent>();
            var made = new List<KeyValuePair<IComponent, CloningRule>>();
            result = CloneInto(rule, copies, made);
            foreach (var m in made) {
                IComponent copy = copies[Id(m.Key)];
                if (Repair(copy, m.Key, m.Value, copies)) result += copy.Update();
            }
            return result.IsSuccess && made.Count > 0 ? copies[Id(made[0].Key)] : null;
        }

        private static string Id(IComponent c) { return c.GetType().FullName + "#" + Converter.CastToInt(c.PrimaryKey); }

        /// <summary>Copies this component (made lists the originals copied, with their rules).</summary>
        private Result CloneInto(CloningRule rule, Dictionary<string, IComponent> copies, List<KeyValuePair<IComponent, CloningRule>> made) {
            var copy = (Component)Activator.CreateInstance(GetType());
            foreach (PropertyInfo p in Columns(GetType())) {
                if (p.Name == KeyProperty) continue;
                object v = p.GetValue(this, null);
                if (IsReference(p.PropertyType)) {
                    IComponent target = copy.Reference(p);
                    if (target != null && v != null) { target.PrimaryKey = ((IComponent)v).PrimaryKey; if (Converter.CastToInt(target.PrimaryKey) > 1) target.LoadByKey(); }
                } else p.SetValue(copy, v, null);
            }
            copy.AddedBy = null;
            copy.AddedDateTime = DateTime.MinValue;
            Repair(copy, this, rule, copies);
            Result result = copy.Add();
            if (!result.IsSuccess) return result;
            copies[Id(this)] = copy;
            made.Add(new KeyValuePair<IComponent, CloningRule>(this, rule));
            foreach (CloningRule child in rule.Children) {
                PropertyInfo p = FindProperty(GetType(), child.CollectionPropertyName);
                var items = p == null ? null : p.GetValue(this, null) as IEnumerable;
                if (items == null) continue;
                foreach (Component item in items.OfType<Component>().ToList())
                    if (child.Filter == null || child.Filter(item)) result += item.CloneInto(child, copies, made);
            }
            return result;
        }

        /// <summary>Points the reference properties the rule lists at the copies of what the original refers
        /// to; one to a copy of the same class not made yet is emptied. True when one was pointed at a copy.</summary>
        private static bool Repair(IComponent copy, IComponent original, CloningRule rule, Dictionary<string, IComponent> copies) {
            bool changed = false;
            foreach (string name in rule.m_oReferenceRepairItems) {
                PropertyInfo p = FindProperty(copy.GetType(), name);
                if (p == null || !IsReference(p.PropertyType) || !p.CanWrite) continue;
                var source = p.GetValue(original, null) as IComponent;
                if (source == null || Converter.CastToInt(source.PrimaryKey) <= 1) continue;
                IComponent target;
                if (!copies.TryGetValue(Id(source), out target)) {
                    if (source.GetType() == copy.GetType()) p.SetValue(copy, null, null);
                } else if (target != p.GetValue(copy, null)) {
                    p.SetValue(copy, target, null);
                    changed = true;
                }
            }
            return changed;
        }
        #endregion

        #region Paths
        /// <summary>Sets a property by a bind path ("Description", "AddOnProcessState.Code").</summary>
        public Result SetProperty(string bindPath, object value) {
            object target = this;
            string[] parts = bindPath.Split('.');
            for (int i = 0; i < parts.Length; i++) {
                PropertyInfo p = FindProperty(target.GetType(), parts[i]);
                if (p == null) return new Result(1, ResultSeverity.Error, "No property " + bindPath + " on " + GetType().Name + ".");
                if (i == parts.Length - 1) {
                    if (!p.CanWrite) return new Result(1, ResultSeverity.Error, "Property " + bindPath + " cannot be set.");
                    try {
                        p.SetValue(target, Converter.ChangeType(value, p.PropertyType), null);
                    } catch (Exception e) {
                        return new Result(1, ResultSeverity.Error, "Invalid value for " + bindPath + ": " + value, e);
                    }
                } else {
                    object next = p.GetValue(target, null);
                    if (next == null && target is Component && IsReference(p.PropertyType)) next = ((Component)target).Reference(p);
                    if (next == null) return new Result(1, ResultSeverity.Error, "No value at " + bindPath + ".");
                    target = next;
                }
            }
            return Result.Success;
        }

        /// <summary>A public property by name, else one the type implements explicitly for an interface
        /// (a class cannot hold a property of its own name: ApplicationType.ApplicationType).</summary>
        public static PropertyInfo FindProperty(Type type, string name) {
            PropertyInfo p = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (p != null) return p;
            foreach (Type i in type.GetInterfaces()) {
                p = i.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (p != null) return p;
            }
            return null;
        }

        /// <summary>Reads a property by a bind path; null where the path ends early.</summary>
        public static object GetPath(object target, string path) {
            foreach (string part in path.Split('.')) {
                if (target == null) return null;
                PropertyInfo p = FindProperty(target.GetType(), part);
                if (p == null) return null;
                target = p.GetValue(target, null);
            }
            return target;
        }
        #endregion
    }

    /// <summary>Base of the component collections (non-generic part).</summary>
    public abstract class ComponentCollectionBase : Component, IComponentCollection {
        protected readonly List<IComponent> m_items = new List<IComponent>();
        private readonly string[] m_filters;

        /// <param name="itemType">the class of the items</param>
        /// <param name="filters">the properties of this collection that, when set, the items' same-named properties must equal</param>
        protected ComponentCollectionBase(Type itemType, params string[] filters) : base(null) {
            ItemType = itemType;
            m_filters = filters ?? new string[0];
        }

        public Type ItemType { get; private set; }

        public int Count { get { return m_items.Count; } }

        public IComponent this[int index] { get { return m_items[index]; } }

        public IEnumerator GetEnumerator() { return m_items.ToList().GetEnumerator(); }

        protected override string TableName { get { return ItemType.FullName; } }

        /// <summary>Rows whose filter properties match (set before Load()). A filter is set when it is not
        /// 0, empty or null; a filter naming a component property of the items holds that component's key
        /// (1 = none).</summary>
        protected virtual bool Matches(Component item) {
            foreach (string f in m_filters) {
                PropertyInfo mine = GetType().GetProperty(f), theirs = item.GetType().GetProperty(f);
                object want = mine.GetValue(this, null);
                if (want is IComponent) want = ((IComponent)want).PrimaryKey;
                if (want == null || (want is string && (string)want == "") || (want.GetType().IsValueType && want.Equals(Activator.CreateInstance(want.GetType())))) continue;
                object have = theirs.GetValue(item, null);
                if (IsReference(theirs.PropertyType)) have = have == null ? 1 : Math.Max(1, Converter.CastToInt(((IComponent)have).PrimaryKey));
                if (IDOperativeByCommonID.Compare(have, want) != 0) return false;
            }
            return true;
        }

        private IEnumerable<Component> Stored() {
            foreach (var r in Store.Table(TableName).ToList()) {
                var item = (Component)Activator.CreateInstance(ItemType);
                item.FromRow(r.Key, r.Value, 0);
                yield return item;
            }
        }

        public override Result Load() { return Load(null, null, m_orderBy); }

        public override Result LoadByKey() { return Load(); }

        public override Result LoadByID() { return Load(); }

        public override Result Load(object ignored, DBOperativeCollection wheres, DBOperativeCollection orderBy) {
            m_items.Clear();
            IEnumerable<Component> rows = Stored().Where(i => wheres == null ? Matches(i) : wheres.Matches(i));
            if (orderBy != null && orderBy.Count > 0) {
                IOrderedEnumerable<Component> sorted = null;
                foreach (IDOperativeByCommonID o in orderBy) {
                    Func<Component, object> by = c => IDOperativeByCommonID.PathValues(c, o.CommonID).FirstOrDefault();
                    var cmp = Comparer<object>.Create((a, b) => IDOperativeByCommonID.Compare(a, b));
                    sorted = sorted == null
                        ? (o.Direction == OrderByDirection.Descend ? rows.OrderByDescending(by, cmp) : rows.OrderBy(by, cmp))
                        : (o.Direction == OrderByDirection.Descend ? sorted.ThenByDescending(by, cmp) : sorted.ThenBy(by, cmp));
                }
                rows = sorted;
            }
            m_items.AddRange(rows.Cast<IComponent>());
            IsLoaded = true;
            return m_items.Count == 0 ? Result.NoDataFound : Result.Success;
        }

        public override Result Clear() {
            m_items.Clear();
            return base.Clear();
        }

        public Result Add(IComponent item) {
            if (item == null) return new Result(1, ResultSeverity.Error, "No item to add.");
            if (!m_items.Contains(item)) m_items.Add(item);
            return Result.Success;
        }

        public Result Remove(IComponent item) {
            return m_items.Remove(item) ? Result.Success : Result.NoDataFound;
        }

        public Result RemoveByKey(object key) {
            IComponent found = null;
            FindByKey(key, ref found);
            return found == null ? Result.NoDataFound : Remove(found);
        }

        /// <summary>Takes the items of another collection (the same component objects).</summary>
        public Result CopyFrom(IComponentCollection source) {
            m_items.Clear();
            foreach (IComponent i in source) m_items.Add(i);
            return Result.Success;
        }

        private DBOperativeCollection m_orderBy;

        /// <summary>The order the next Load() gives the items in.</summary>
        public void SetOrderBy(string property, OrderByDirection direction) {
            if (m_orderBy == null) m_orderBy = new DBOperativeCollection();
            m_orderBy.Add(new IDOperativeByCommonID(null, ItemType.Name + "." + property) { Direction = direction });
        }

        public Result FindByKey(object key, ref IComponent found) {
            int k = Converter.CastToInt(key);
            found = m_items.FirstOrDefault(i => Converter.CastToInt(i.PrimaryKey) == k);
            return found == null ? Result.NoDataFound : Result.Success;
        }

        /// <summary>Stores the items that are new (key 1 or less).</summary>
        public override Result Add() {
            Result result = Result.Success;
            foreach (IComponent i in m_items.ToList()) if (Converter.CastToInt(i.PrimaryKey) <= 1) result += i.Add();
            return result;
        }

        /// <summary>Stores every item: new ones are added, the others updated.</summary>
        public override Result Update() {
            Result result = Result.Success;
            foreach (IComponent i in m_items.ToList()) result += Converter.CastToInt(i.PrimaryKey) <= 1 ? i.Add() : i.Update();
            return result;
        }

        public override Result Delete() {
            Result result = Result.Success;
            foreach (IComponent i in m_items.ToList()) result += i.Delete();
            m_items.Clear();
            return result;
        }
    }

    /// <summary>A typed collection of components.</summary>
    public abstract class ComponentCollection<T> : ComponentCollectionBase, IEnumerable<T> where T : class, IComponent {
        protected ComponentCollection(params string[] filters) : base(ServerApplication.FindImplementation(typeof(T)), filters) { }

        public new T this[int index] { get { return (T)m_items[index]; } }

        IEnumerator<T> IEnumerable<T>.GetEnumerator() { return m_items.Cast<T>().ToList().GetEnumerator(); }
    }
}

namespace Welririx.Core.Business {
    /// <summary>What a clone copies: the child collection (by property name; "this" for the root), the
    /// reference properties to point at the copies, a filter for the items, and the rules below.</summary>
    public class CloningRule {
        public IList m_oReferenceRepairItems = new ArrayList();
        private readonly List<CloningRule> m_children = new List<CloningRule>();

        public CloningRule(string collectionPropertyName) { CollectionPropertyName = collectionPropertyName; }

        public string CollectionPropertyName { get; private set; }
        public Predicate<IComponent> Filter { get; set; }
        public IList<CloningRule> Children { get { return m_children; } }

        public void AddChildCloningRule(CloningRule child) { m_children.Add(child); }
    }
}
