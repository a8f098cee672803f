// Stand-in for the missing portal (host program) and applet runtime: starts applets by class name,
// loads their views through ASP.NET, routes user actions to applet methods, binds controls to
// components, and returns from child applets to their callers. Not the maker's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Compilation;
using System.Web.Hosting;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web {

    public static class Portal {
        private static readonly List<VisualApplet> s_running = new List<VisualApplet>();
        private static readonly List<string> s_messages = new List<string>();
        private static string s_source;
        private static VisualApplet s_askApplet;
        private static EventDelegate s_askCallback;

        /// <summary>The applet the user works with now (the last one started and not closed).</summary>
        public static VisualApplet Current { get { return s_running.LastOrDefault(); } }

        /// <summary>The applets running, the first started first.</summary>
        public static IList<VisualApplet> Running { get { return s_running.AsReadOnly(); } }

        /// <summary>The path of the view the applet shows now (its top modal window, else its main view).</summary>
        public static string ViewUrl(VisualApplet applet) {
            return applet.Views.Count == 0 ? null : applet.Views[applet.Views.Count - 1].Url;
        }

        /// <summary>The question waiting for an answer, if any.</summary>
        public static string Question { get; private set; }

        /// <summary>Messages, errors and validation messages since the last call.</summary>
        public static List<string> TakeMessages() {
            var m = s_messages.ToList();
            s_messages.Clear();
            return m;
        }

        internal static void Message(string text) { s_messages.Add(text); }

        internal static void Validation(string id, string text) { s_messages.Add("Validation " + id + ": " + text); }

        internal static void AskUser(VisualApplet applet, string text, EventDelegate callback, string buttons) {
            s_messages.Add("Question: " + text + " [" + buttons + "]");
            Question = text;
            s_askApplet = applet;
            s_askCallback = callback;
        }

        /// <summary>Forgets every running applet (the user's sitting ends).</summary>
        public static void Reset() {
            s_running.Clear();
            s_messages.Clear();
            s_source = null;
            Question = null;
        }

        #region User actions
        /// <summary>Creates the applet by class name and shows it: SetDefaultValues, InitView(args), InitialLoad.</summary>
        public static Result Start(string className, object[] args) {
            Type t = ServerApplication.FindType(className);
            if (t == null || !typeof(VisualApplet).IsAssignableFrom(t)) return new Result(1, ResultSeverity.Error, "No applet " + className + ".");
            var applet = (VisualApplet)Activator.CreateInstance(t);
            s_running.Add(applet);
            return Request(applet, () => Init(applet, args));
        }

        private static Result Init(VisualApplet applet, object[] args) {
            Result result = applet.RunSetDefaultValues();
            Result init = Invoke(applet, "InitView", args);
            if (applet.Views.Count == 0 && !applet.Closed) Close(applet, null);
            return result + init;
        }

        /// <summary>Sets the control that raises the next event.</summary>
        public static void SetSource(string controlId) {
            VisualApplet a = Current;
            int cell = controlId.IndexOf('!');
            Control c = a == null ? null : a.FindControl(cell < 0 ? controlId : controlId.Substring(0, cell));
            s_source = c == null ? controlId : ViewTree.Decorated(c) + (cell < 0 ? "" : controlId.Substring(cell));
        }

        /// <summary>The cell "gridId!columnId" of a grid's editor row, in the applet's shown view.</summary>
        internal static GridState.GridCell EditorCell(VisualApplet applet, string id) {
            int bang = id.IndexOf('!');
            var grid = bang < 0 ? null : applet.FindControl(id.Substring(0, bang)) as Grid;
            return grid == null ? null : grid.State.Editor.Cells[id.Substring(bang + 1)];
        }

        /// <summary>The user runs an applet event: a public method of the current applet, or the one a control of its view names.</summary>
        public static Result Fire(string method, object[] args) {
            VisualApplet a = Current;
            if (a == null) return new Result(1, ResultSeverity.Error, "No applet is running.");
            var named = a.FindControl(method) as IEventControl;
            if (named != null && !string.IsNullOrEmpty(named.Method)) {
                if (OutOfReach((Control)named)) return Refused((Control)named);
                if (s_source == null) s_source = ViewTree.Decorated((Control)named);
                method = named.Method;
            } else {
                List<Control> naming = Naming(a, method).ToList(); // a method no control names stays open (applet events by name)
                if (naming.Count > 0 && naming.All(OutOfReach)) return Refused(naming[0]);
            }
            return Request(a, () => Invoke(a, method, args));
        }

        /// <summary>The user types into, ticks or chooses in a control of the shown view.</summary>
        public static Result Set(string controlId, string value) {
            VisualApplet a = Current;
            Control target = a == null ? null : a.FindControl(controlId.Split('!')[0]);
            if (target != null && OutOfReach(target)) return Refused(target);
            GridState.GridCell cell = a == null ? null : EditorCell(a, controlId);
            List<KeyValuePair<string, string>> entries = Entries(cell != null ? (object)cell.Options : a == null ? null : a.FindControl(controlId));
            string typed = value;
            if (entries != null && (value = Chosen(entries, typed)) == null) return NotAnEntry(controlId, typed);
            if (cell != null) { cell.Value = value; return Result.Success; }
            var c = a == null ? null : a.FindControl(controlId) as IValueControl;
            if (c == null) return new Result(1, ResultSeverity.Error, "No control " + controlId + " in the shown view.");
            return Request(a, () => SetValue(a, c, value));
        }

        /// <summary>A grid posts a selected row (its select handler runs with the key) or a deleted key (the row leaves the grid, its delete handler runs).</summary>
        public static Result Row(string gridId, string action, string key) {
            VisualApplet a = Current;
            var grid = a == null ? null : a.FindControl(gridId) as Grid;
            if (grid == null) return new Result(1, ResultSeverity.Error, "No grid " + gridId + " in the shown view.");
            s_source = ViewTree.Decorated(grid);
            GridState state = grid.State;
            GridState.GridRow row = state.Rows.FirstOrDefault(r => Converter.CastToString(r.Key) == key);
            switch (action) {
                case "select":
                    if (row == null) return new Result(1, ResultSeverity.Error, "No row " + key + " in " + gridId + ".");
                    return Request(a, () => state.Select(row.Key) + (grid.SelectMethod == null ? Result.Success : Invoke(a, grid.SelectMethod, new[] { row.Key })));
                case "delete":
                    if (row == null) return new Result(1, ResultSeverity.Error, "No row " + key + " in " + gridId + ".");
                    state.DeletedKeys.Clear(); // a post carries its own deleted keys only
                    state.DeletedKeys.Add(row.Key);
                    Result deleted = Request(a, () => grid.DeleteMethod == null ? Result.Success : Invoke(a, grid.DeleteMethod, new object[0]));
                    if (deleted.IsSuccess) state.Rows.Remove(row); // the grid drops the row it posted
                    return deleted;
            }
            return new Result(1, ResultSeverity.Error, "Unknown row action " + action + ".");
        }

        /// <summary>The user selects or expands a tree node: the tree posts it as its action node and its handler runs.</summary>
        public static Result Node(string treeId, string nodeId, bool select) {
            VisualApplet a = Current;
            var tree = a == null ? null : a.FindControl(treeId) as Tree;
            if (tree == null) return new Result(1, ResultSeverity.Error, "No tree " + treeId + " in the shown view.");
            if (tree.Find(nodeId) == null) return new Result(1, ResultSeverity.Error, "No node " + nodeId + " in " + treeId + ".");
            tree.State.ActionNodeId = nodeId;
            if (select) {
                tree.State.SelectedNodeIds.Clear();
                tree.State.SelectedNodeIds.Add(nodeId);
            } else tree.Find(nodeId).IsInitiallyExpanded = true;
            s_source = ViewTree.Decorated(tree);
            string handler = select ? tree.SelectMethod : tree.ExpandMethod;
            return Request(a, () => handler == null ? Result.Success : Invoke(a, handler, new object[0]));
        }

        /// <summary>A grid posts added rows, or changed rows (by key, else the selected one), in one request: its handler
        /// named in the view runs, else the applet's BindAddedGridRows / BindUpdatedGridRows pipeline.</summary>
        public static Result RowEdit(string gridId, bool add, IList<KeyValuePair<string, IDictionary<string, string>>> rows) {
            VisualApplet a = Current;
            var grid = a == null ? null : a.FindControl(gridId) as Grid;
            if (grid == null) return new Result(1, ResultSeverity.Error, "No grid " + gridId + " in the shown view.");
            GridState state = grid.State;
            foreach (var posted in rows) {
                string key = posted.Key;
                IDictionary<string, string> cells = posted.Value;
                GridState.GridRow row;
                GridState.GridRow shown = add ? state.Editor : key == null ? (state.SelectedRows.Count > 0 ? state.SelectedRows[0] : null) : state.Rows.FirstOrDefault(r => Converter.CastToString(r.Key) == key);
                if (shown == null) return new Result(1, ResultSeverity.Error, "No row " + key + " in " + gridId + ".");
                foreach (var cell in cells) {
                    GridState.GridCell c = shown.Cells[cell.Key];
                    List<KeyValuePair<string, string>> entries = c == null ? null : Entries(c.Options);
                    if (entries != null && Chosen(entries, cell.Value) == null) return NotAnEntry(gridId + "!" + cell.Key, cell.Value);
                }
                if (add) {
                    row = state.Editor;
                    state.CloseEditor();
                    state.AddedRows.Add(row);
                } else {
                    row = state.NewRow(shown.Key);
                    foreach (GridState.GridCell c in shown.Cells) row.Cells[c.Column.ID].Value = c.Value;
                    state.UpdatedRows.Add(row);
                }
                foreach (var cell in cells) {
                    GridState.GridCell c = row.Cells[cell.Key];
                    if (c == null) return new Result(1, ResultSeverity.Error, "No column " + cell.Key + " in " + gridId + ".");
                    List<KeyValuePair<string, string>> entries = Entries(shown.Cells[cell.Key].Options);
                    c.Value = entries != null ? Chosen(entries, cell.Value) : CellValue(state, c.Column, cell.Value);
                }
                if (add) foreach (GridState.GridCell c in row.Cells) if (c.Value == null) c.Value = ""; // an empty cell posts as ""
            }
            s_source = ViewTree.Decorated(grid);
            string handler = add ? grid.AddMethod : grid.UpdateMethod;
            Result result = Request(a, () => handler != null ? Invoke(a, handler, new object[0]) : add ? a.RunBindAddedRows(state) : a.RunBindUpdatedRows(state));
            state.AcceptEdits();
            return result;
        }

        /// <summary>The entries (text, value) of a list the user chooses in: a drop-down's items (as left after the
        /// applet removed some) or a grid cell's options; null for other controls.</summary>
        private static List<KeyValuePair<string, string>> Entries(object list) {
            var box = list as DropDownBox;
            if (box != null) return box.Items.Select(i => new KeyValuePair<string, string>(i.Text, i.Value ?? i.Text)).ToList();
            var options = list as System.Collections.Specialized.ListDictionary;
            if (options == null) return null;
            return options.Cast<DictionaryEntry>().Select(e => new KeyValuePair<string, string>(Converter.CastToString(e.Key), Converter.CastToString(e.Value))).ToList();
        }

        /// <summary>The value a typed text chooses: the entry with that value, else the one with that text; null when none.</summary>
        private static string Chosen(List<KeyValuePair<string, string>> entries, string typed) {
            foreach (var e in entries) if (e.Value == typed) return e.Value;
            foreach (var e in entries) if (e.Key == typed) return e.Value;
            return null;
        }

        private static Result NotAnEntry(string controlId, string typed) {
            return new Result(1, ResultSeverity.Error, "\"" + typed + "\" is not an entry of " + controlId + "; nothing was changed.");
        }

        /// <summary>True when the control or a container of it is hidden.</summary>
        public static bool IsHidden(Control c) {
            for (; c != null; c = c.Parent) if (!c.Visible) return true;
            return false;
        }

        /// <summary>True when the control is disabled.</summary>
        public static bool IsDisabled(Control c) {
            return c is System.Web.UI.WebControls.WebControl && !((System.Web.UI.WebControls.WebControl)c).Enabled;
        }

        /// <summary>True when the user cannot act on the control: it is hidden, sits in a hidden container, or is disabled.</summary>
        private static bool OutOfReach(Control c) { return IsHidden(c) || IsDisabled(c); }

        private static Result Refused(Control c) {
            return new Result(1, ResultSeverity.Error, ViewTree.Decorated(c) + " is " + (IsHidden(c) ? "hidden" : "disabled") + "; nothing was changed.");
        }

        /// <summary>The controls of the shown view that name the method: buttons, boxes and lists, grid columns' lookups,
        /// grids' row handlers, trees' handlers and their nodes' menu entries.</summary>
        private static IEnumerable<Control> Naming(VisualApplet a, string method) {
            return a.Page == null ? Enumerable.Empty<Control>() : ViewTree.All(a.Page).Where(c => Names(c).Contains(method));
        }

        private static IEnumerable<string> Names(Control c) {
            if (c is IEventControl) return new[] { ((IEventControl)c).Method };
            if (c is GridColumn) return new[] { ((GridColumn)c).Method };
            var g = c as Grid;
            if (g != null) return new[] { g.SelectMethod, g.DoubleClickMethod, g.AddMethod, g.UpdateMethod, g.DeleteMethod };
            var t = c as Tree;
            if (t != null) return new[] { t.SelectMethod, t.ExpandMethod }.Concat(Tree.All(t.Roots).SelectMany(n => n.ContextMenu.Select(m => m.Handler)));
            return new string[0];
        }

        /// <summary>A typed cell value in the type of the item property its column binds (text where unknown).</summary>
        private static object CellValue(GridState state, GridColumn column, string text) {
            var list = state.Source == null ? null : state.Source() as ComponentCollectionBase;
            Type type = list == null || column.Bind == null ? null : list.ItemType;
            string bind = column.Bind;
            if (type != null && bind.StartsWith(type.Name + ".") && Component.FindProperty(type, type.Name) == null) bind = bind.Substring(type.Name.Length + 1);
            foreach (string part in (bind ?? "").Split('.')) {
                PropertyInfo p = type == null ? null : Component.FindProperty(type, part);
                type = p == null ? null : p.PropertyType;
            }
            if (type == null || !Component.IsSimpleType(type)) return text;
            try { return Converter.ChangeType(text, type); } catch (Exception) { return text; }
        }

        /// <summary>Binds posted rows: an added row becomes a new item (taken into the grid's collection when it is
        /// saved), a changed row is set on its item.</summary>
        internal static Result BindRows(VisualApplet applet, GridState grid, GridRowCollection rows, bool added) {
            var list = grid.Source == null ? null : grid.Source() as ComponentCollectionBase;
            if (list == null) return new Result(1, ResultSeverity.Error, "The grid " + grid.ID + " is not bound to a collection.");
            Result result = Result.Success;
            foreach (GridState.GridRow row in rows) {
                IComponent item = null;
                if (added) {
                    item = (IComponent)Activator.CreateInstance(list.ItemType);
                } else {
                    list.FindByKey(row.Key, ref item);
                    if (item == null) { result += Result.NoDataFound; continue; }
                }
                row.Item = item;
                foreach (GridState.GridCell c in row.Cells)
                    if (c.Column.Bind != null && c.Value != null && !(added && "".Equals(c.Value))) {
                        string bind = c.Column.Bind;
                        if (bind.StartsWith(list.ItemType.Name + ".") && Component.GetPath(item, bind.Split('.')[0]) == null) bind = bind.Substring(list.ItemType.Name.Length + 1);
                        result += item.SetProperty(bind, c.Value);
                    }
            }
            return result;
        }

        /// <summary>Stores the items the posted rows were bound into.</summary>
        internal static Result SaveBoundRows(GridState grid) {
            Result result = Result.Success;
            var list = grid.Source == null ? null : grid.Source() as IComponentCollection;
            foreach (GridState.GridRow row in grid.AddedRows)
                if (row.Item != null) {
                    result += row.Item.Add();
                    if (result.IsSuccess && list != null) list.Add(row.Item);
                }
            foreach (GridState.GridRow row in grid.UpdatedRows) if (row.Item != null) result += row.Item.Update();
            return result;
        }

        /// <summary>The open message box is answered; its callback runs.</summary>
        public static Result Answer(string button) {
            if (Question == null) return new Result(1, ResultSeverity.Error, "No question is open.");
            VisualApplet a = s_askApplet;
            EventDelegate cb = s_askCallback;
            Question = null; s_askApplet = null; s_askCallback = null;
            return cb == null ? Result.Success : Request(a, () => cb(button));
        }

        /// <summary>One request: the applet restores its state, the action runs, new views get their InitialLoad, the state is saved and the views redrawn.</summary>
        private static Result Request(VisualApplet applet, Func<Result> action) {
            Result result;
            try {
                Begin(applet);
                applet.RunRetrieveState();
                result = action();
                result += AfterRequest();
            } catch (Exception e) {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                result = new Result(1, ResultSeverity.Error, inner.GetType().Name + ": " + inner.Message, inner);
            }
            s_source = null;
            Store.Save();
            return result ?? Result.Success;
        }

        private static Result AfterRequest() {
            Result result = Result.Success;
            for (bool more = true; more; ) {
                more = false;
                foreach (VisualApplet a in s_running.ToList()) {
                    ViewEntry v = a.Views.FirstOrDefault(e => !e.InitialLoadDone);
                    if (v == null) continue;
                    v.InitialLoadDone = true;
                    Render(a);
                    Begin(a);
                    result += a.RunInitialLoad();
                    foreach (Grid g in ViewTree.All(v.Page).OfType<Grid>()) g.State.DrawnSource = null; // drawn after InitialLoad
                    more = true;
                }
            }
            foreach (VisualApplet a in s_running) { a.RunSaveState(false); Render(a); }
            return result;
        }

        /// <summary>A fresh request context for the applet: the source control and the values its views post.</summary>
        internal static void Begin(VisualApplet applet) {
            var values = new Hashtable();
            foreach (Control root in applet.ViewRoots)
                foreach (Control c in ViewTree.All(root).Where(c => c.ID != null)) {
                    object v = PostedValue(c);
                    if (v != null) values[ViewTree.Decorated(c)] = v;
                }
            applet.VContext = new VisualContext(s_source, applet.Page, values, null, applet.GetType().FullName, null, null) { InstanceId = applet.VContext.InstanceId };
        }

        private static object PostedValue(Control c) {
            if (c is Grid) return ((Grid)c).State;
            if (c is Tree) return ((Tree)c).State;
            var vc = c as IValueControl;
            return vc == null ? null : vc.Value;
        }
        #endregion

        #region Applet calls
        /// <summary>Runs a public method of an applet by name, with the overload the arguments fit (typed parameters before object or string ones).</summary>
        public static Result Invoke(VisualApplet applet, string method, object[] args) {
            object[] converted;
            MethodInfo m = FindMethod(applet.GetType(), method, args, out converted);
            if (m == null) return new Result(1, ResultSeverity.Error, "No method " + method + "(" + args.Length + " arguments) on " + applet.GetType().Name + ".");
            object r = m.Invoke(applet, converted);
            return r as Result ?? Result.Success;
        }

        internal static bool HasMethod(VisualApplet applet, string name) {
            return applet.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Any(m => m.Name == name);
        }

        private static int Depth(Type t) { int d = 0; for (; t != null; t = t.BaseType) d++; return d; }

        private static MethodInfo FindMethod(Type type, string name, object[] args, out object[] converted) {
            var candidates = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == name)
                .OrderByDescending(m => Depth(m.DeclaringType))
                .ThenBy(m => m.GetParameters().Count(p => p.ParameterType == typeof(object) || p.ParameterType == typeof(string)));
            foreach (MethodInfo m in candidates)
                if (TryFit(m.GetParameters(), args, out converted)) return m;
            // a method with fewer parameters takes the leading arguments (CloseModalView("Method", extra))
            foreach (MethodInfo m in candidates.OrderByDescending(m => m.GetParameters().Length))
                if (m.GetParameters().Length < args.Length && TryFit(m.GetParameters(), args.Take(m.GetParameters().Length).ToArray(), out converted)) return m;
            converted = null;
            return null;
        }

        private static bool TryFit(ParameterInfo[] ps, object[] args, out object[] converted) {
            converted = null;
            bool paramArray = ps.Length > 0 && ps[ps.Length - 1].IsDefined(typeof(ParamArrayAttribute), false);
            if (paramArray) {
                Type element = ps[ps.Length - 1].ParameterType.GetElementType();
                int fixedCount = ps.Length - 1;
                if (args.Length < fixedCount) return false;
                object[] head;
                if (!TryFit(ps.Take(fixedCount).ToArray(), args.Take(fixedCount).ToArray(), out head)) return false;
                Array rest = Array.CreateInstance(element, args.Length - fixedCount);
                for (int i = fixedCount; i < args.Length; i++) {
                    object v;
                    if (!TryConvert(args[i], element, out v)) return false;
                    rest.SetValue(v, i - fixedCount);
                }
                converted = head.Concat(new object[] { rest }).ToArray();
                return true;
            }
            if (ps.Length != args.Length) return false;
            converted = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
                if (!TryConvert(args[i], ps[i].ParameterType, out converted[i])) return false;
            return true;
        }

        /// <summary>Arguments typed at the host (HostText) become the parameter's type (for an object
        /// parameter: a whole number, true/false, or the text); others must fit as they are.</summary>
        private static bool TryConvert(object arg, Type type, out object value) {
            value = arg;
            var typed = arg as HostText;
            if (typed == null) return arg == null ? !type.IsValueType : type.IsInstanceOfType(arg);
            string s = typed.Text;
            int n; bool b;
            if (type == typeof(object)) {
                value = int.TryParse(s, out n) ? (object)n : bool.TryParse(s, out b) ? (object)b : s;
                return true;
            }
            if (type.IsEnum && !Enum.GetNames(type).Any(e => e.Equals(s, StringComparison.OrdinalIgnoreCase)) && !int.TryParse(s, out n)) return false;
            if (type == typeof(bool) && !bool.TryParse(s, out b)) return false;
            try {
                value = Converter.ChangeType(s, type);
                return true;
            } catch (Exception) {
                return false;
            }
        }

        /// <summary>Starts a child applet: its InitView overload that fits the arguments; the callback runs when it closes.</summary>
        internal static Result StartChild(VisualApplet parent, string moniker, EventDelegate onClose, object[] args) {
            Type t = ServerApplication.FindType(moniker);
            if (t == null || !typeof(VisualApplet).IsAssignableFrom(t)) return new Result(1, ResultSeverity.Error, "No applet " + moniker + ".");
            var child = (VisualApplet)Activator.CreateInstance(t);
            child.Parent = parent;
            child.OnClose = onClose;
            s_running.Add(child);
            Begin(child);
            return Init(child, args);
        }
        #endregion

        #region Views
        /// <summary>Loads a page through ASP.NET and shows it as the applet's main view or as a modal window.</summary>
        internal static Result ShowView(VisualApplet applet, string url, bool modal, string title) {
            Welririx.UI.Web.Controls.Page page = LoadPage(url);
            if (!modal) applet.Views.RemoveAll(v => !v.Modal);
            applet.Views.Add(new ViewEntry { Url = url, Page = page, Modal = modal, Title = title });
            applet.VContext.Page = page;
            Result result = Result.Success;
            foreach (UserControlContainer c in ViewTree.All(page).OfType<UserControlContainer>().Where(c => c.Applet != null).ToList())
                result += HostChild(applet, null, c.Applet, c.ID, c.Bind, new object[0]);
            Begin(applet);
            Render(applet);
            return result;
        }

        /// <summary>Hosts a child applet in a container of the applet's page; its PrimaryKey comes from the bind path.</summary>
        internal static Result HostChild(VisualApplet applet, object parent, string moniker, string containerId, string bindPath, object[] args) {
            Type t = ServerApplication.FindType(moniker);
            if (t == null || !typeof(VisualApplet).IsAssignableFrom(t)) return new Result(1, ResultSeverity.Error, "No applet " + moniker + ".");
            var child = (VisualApplet)Activator.CreateInstance(t);
            child.Parent = applet;
            applet.HostedChildren.RemoveAll(h => h.HostContainer == containerId);
            child.HostContainer = containerId;
            applet.HostedChildren.Add(child);
            Result result = child.RunSetDefaultValues() + Invoke(child, "InitView", args);
            string path;
            IComponent comp = Bound(applet, bindPath, out path);
            PropertyInfo key = t.GetProperty("PrimaryKey");
            if (comp != null && key != null && key.CanWrite) key.SetValue(child, Converter.ChangeType(Component.GetPath(comp, path), key.PropertyType), null);
            return result;
        }

        /// <summary>The child applet hosted in a container of the applet's pages (null when none).</summary>
        public static VisualApplet Hosted(VisualApplet applet, string containerId) {
            return applet.HostedChildren.FirstOrDefault(h => h.HostContainer == containerId);
        }

        /// <summary>Loads a user control into a container of the shown page (null empties it).</summary>
        internal static Result Swap(VisualApplet applet, string containerId, string ascx) {
            var container = applet.FindControl(containerId) as UserControlContainer;
            if (container == null) return new Result(1, ResultSeverity.Error, "No container " + containerId + " in the shown view.");
            container.Controls.Clear();
            if (ascx != null) {
                Control uc = applet.Page.LoadControl(VirtualPath(ascx));
                uc.ID = "uc";
                container.Controls.Add(uc);
            }
            Begin(applet);
            Render(applet);
            return Result.Success;
        }

        /// <summary>Shows a user control (.ascx) as the applet's view, in a page of its own.</summary>
        internal static Result ShowControlView(VisualApplet applet, string ascx, bool modal, string title) {
            LoadPage(null);
            var page = new Welririx.UI.Web.Controls.Page();
            Control uc = page.LoadControl(VirtualPath(ascx));
            uc.ID = "uc";
            page.Controls.Add(uc);
            return ShowBuiltView(applet, ascx, page, modal, title);
        }

        /// <summary>Shows a page built in code (a stand-in's view) as the applet's view.</summary>
        public static Result ShowBuiltView(VisualApplet applet, string name, Welririx.UI.Web.Controls.Page page, bool modal, string title) {
            if (!modal) applet.Views.RemoveAll(v => !v.Modal);
            applet.Views.Add(new ViewEntry { Url = name, Page = page, Modal = modal, Title = title });
            Begin(applet);
            Render(applet);
            return Result.Success;
        }

        /// <summary>Redraws the applet's views, grids from their collections.</summary>
        internal static void Redraw(VisualApplet applet) {
            Render(applet);
            foreach (Control root in applet.ViewRoots)
                foreach (Grid g in ViewTree.All(root).OfType<Grid>()) g.State.Refresh(true);
        }

        private static string VirtualPath(string url) {
            return url.StartsWith("~") ? url : "~/" + url.TrimStart('/');
        }

        /// <summary>Builds a page through ASP.NET (null: only sets up the request context); a "?query" goes to the request.</summary>
        public static Welririx.UI.Web.Controls.Page LoadPage(string url) {
            string path = VirtualPath(url ?? "~/");
            int q = path.IndexOf('?');
            string query = q < 0 ? "" : path.Substring(q + 1);
            if (q >= 0) path = path.Substring(0, q);
            var writer = new StringWriter();
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest(path.Substring(2), query, writer));
            if (url == null) return null;
            var page = BuildManager.CreateInstanceFromVirtualPath(path, typeof(System.Web.UI.Page)) as Welririx.UI.Web.Controls.Page;
            if (page == null) throw new InvalidOperationException(url + " is not a page of the applet platform.");
            ((IHttpHandler)page).ProcessRequest(HttpContext.Current);
            return page;
        }

        internal static Result CloseModal(VisualApplet applet, object[] args) {
            ViewEntry top = applet.Views.LastOrDefault(v => v.Modal);
            if (top != null) applet.Views.Remove(top);
            if (top != null && args.Length > 0 && args[0] is string && HasMethod(applet, (string)args[0])) {
                Begin(applet);
                return Invoke(applet, (string)args[0], args.Skip(1).ToArray());
            }
            if (applet.Views.Count == 0) return Close(applet, args);
            Begin(applet);
            return Result.Success;
        }

        /// <summary>Ends an applet; a child's caller gets its callback with the closing values (an applet the user started shows them).</summary>
        internal static Result Close(VisualApplet applet, object[] args) {
            applet.Views.Clear();
            applet.Closed = true;
            applet.RunCleanUp();
            s_running.Remove(applet);
            if (applet.Parent != null && applet.OnClose != null && !applet.Parent.Closed) {
                Begin(applet.Parent);
                return applet.OnClose(args ?? new object[0]);
            }
            if (applet.Parent == null && args != null && args.Length > 0) Message("Closed with: " + string.Join(", ", args.Select(Converter.CastToString).ToArray()));
            return Result.Success;
        }
        #endregion

        #region Binding
        /// <summary>The component and property path a Bind names ("CompId.Prop.Sub").</summary>
        private static IComponent Bound(VisualApplet applet, string bind, out string path) {
            path = null;
            int dot = bind == null ? -1 : bind.IndexOf('.');
            if (dot < 0) return null;
            path = bind.Substring(dot + 1);
            return applet.CompList.GetByID(bind.Substring(0, dot));
        }

        /// <summary>Puts a value into a control and, through its Bind, into the component.</summary>
        internal static Result SetValue(VisualApplet applet, IValueControl c, object value) {
            c.Value = value;
            applet.VContext.ControlValues[ViewTree.Decorated((Control)c)] = c.Value;
            string path;
            IComponent comp = Bound(applet, c.Bind, out path);
            return comp == null ? Result.Success : comp.SetProperty(path, c.Value);
        }

        /// <summary>Draws the bound controls of the applet's views from their components; a grid draws its rows
        /// when it is first bound to a collection (later only on Refresh).</summary>
        internal static void Render(VisualApplet applet) {
            foreach (Control root in applet.ViewRoots)
                foreach (Control c in ViewTree.All(root)) {
                    string path = null;
                    var grid = c as Grid;
                    if (grid != null && grid.Bind != null) {
                        string bind = grid.Bind;
                        GridState state = grid.State;
                        state.Source = () => {
                            string p;
                            IComponent list = Bound(applet, bind.Contains(".") ? bind : bind + ".", out p);
                            return (p == "" ? list : Component.GetPath(list, p)) as IEnumerable;
                        };
                        IEnumerable items = state.Source();
                        if (!ReferenceEquals(items, state.DrawnSource)) {
                            state.Refresh(true);
                            state.DrawnSource = items;
                        }
                    }
                    var vc = c as IValueControl;
                    IComponent comp = vc == null ? null : Bound(applet, vc.Bind, out path);
                    if (comp != null) vc.Value = Component.GetPath(comp, path);
                }
        }
        #endregion
    }

    /// <summary>An argument typed at the host (converted to the parameter type it meets).</summary>
    public class HostText {
        public HostText(string text) { Text = text; }
        public string Text { get; private set; }
        public override string ToString() { return Text; }
    }
}
