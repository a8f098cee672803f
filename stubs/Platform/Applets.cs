// Stand-in for the missing applet platform (namespace Welririx.UI.Web): the applet base classes
// with their state bag, component list, request context and view handling. The Portal (Portal.cs)
// drives them. Written from the callers in src/; not the maker's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Security;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web.Events {
    public delegate Result EventDelegate(params object[] args);
}

namespace Welririx.UI.Web {

    /// <summary>The components an applet works on, by id.</summary>
    public class ComponentList {
        private readonly Dictionary<string, IComponent> m_items = new Dictionary<string, IComponent>();

        public IComponent GetByID(string id) {
            IComponent c;
            return id != null && m_items.TryGetValue(id, out c) ? c : null;
        }

        public Result Add(IComponent component, string id) { m_items[id] = component; return Result.Success; }

        public Result Add(string moniker, string id) {
            IComponent c = ServerApplication.NewComponent(moniker, null, WelririxUser.Current);
            if (c == null) return new Result(1, ResultSeverity.Error, "Unknown component " + moniker + ".");
            return Add(c, id);
        }

        public Result Remove(IComponent component, string id) { return RemoveByID(id); }

        public Result RemoveByID(string id) { return m_items.Remove(id) ? Result.Success : Result.NoDataFound; }

        public void Clear() { m_items.Clear(); }
    }

    /// <summary>The session of the one signed-in user (one run of the host).</summary>
    public class SessionState {
        private readonly Hashtable m_values = new Hashtable();
        public object this[string key] { get { return m_values[key]; } set { m_values[key] = value; } }
        public void Remove(string key) { m_values.Remove(key); }
    }

    public class Context {
        public string InstanceId { get; set; }
    }

    /// <summary>The request context: which control raised the event and the posted control values.</summary>
    public class VisualContext : Context {
        internal static readonly SessionState SharedSession = new SessionState();

        public VisualContext() { ControlValues = new Hashtable(); Session = SharedSession; }

        public VisualContext(string sourceId, Welririx.UI.Web.Controls.Page page, Hashtable controlValues, object unused4, string appletMoniker, object data, object unused7) : this() {
            SourceID = sourceId; Page = page; ControlValues = controlValues ?? new Hashtable(); AppletMoniker = appletMoniker; Data = data;
        }

        public string SourceID { get; set; }
        public SessionState Session { get; private set; }
        public Welririx.UI.Web.Controls.Page Page { get; set; }
        public Hashtable ControlValues { get; set; }
        public object Data { get; set; }
        public string AppletMoniker { get; set; }
    }

    /// <summary>A handle to a hosted child applet.</summary>
    public class VisualDelegate {
        internal VisualDelegate(VisualApplet applet) { Applet = applet; }
        internal VisualApplet Applet { get; private set; }
    }

    /// <summary>One shown page of an applet: its main view or a modal window.</summary>
    internal class ViewEntry {
        public string Url;
        public Welririx.UI.Web.Controls.Page Page;
        public bool Modal;
        public string Title;
        public bool InitialLoadDone;
    }

    public class VisualApplet {
        private static int s_instances;
        private readonly Dictionary<string, object> m_state = new Dictionary<string, object>();
        internal readonly List<ViewEntry> Views = new List<ViewEntry>();
        internal readonly List<VisualApplet> HostedChildren = new List<VisualApplet>();
        internal VisualApplet Parent;
        internal EventDelegate OnClose;
        internal bool Closed;
        internal string HostContainer;

        public VisualApplet() {
            CompList = new ComponentList();
            VContext = new VisualContext { InstanceId = GetType().Name + "_" + (++s_instances) };
        }

        public ComponentList CompList { get; private set; }
        public WelririxUser CurrentUser { get { return WelririxUser.Current; } }
        public VisualContext VContext { get; internal set; }
        public string PagePath { get { return "~"; } }
        public bool PerformToWindow { get; set; }
        public bool IsClean { get; set; }

        /// <summary>The page shown now (the top modal window, else the main view).</summary>
        public Welririx.UI.Web.Controls.Page Page { get { return Views.Count == 0 ? null : Views[Views.Count - 1].Page; } }

        protected virtual string PageUrl { get { return null; } }

        #region Lifecycle (overridden by the applets)
        public virtual Result InitView() { return Result.Success; }
        public virtual Result InitView(object key) { return Result.Success; }
        protected virtual Result InitialLoad() { return Result.Success; }
        protected virtual Result SetDefaultValues() { return Result.Success; }
        protected virtual void CleanUpStateSettings() { }
        protected virtual void SaveStateSettings(bool final) { }
        protected virtual Result RetrieveStateSettings() { return Result.Success; }

        /// <summary>A bound grid posts added rows: the base binds them into new items of the bound collection, then AddGridRows saves them.</summary>
        protected virtual Result BindAddedGridRows(GridState grid, out bool bContinue) {
            bContinue = true;
            Result result = Portal.BindRows(this, grid, grid.AddedRows, true);
            return result.IsSuccess ? AddGridRows(grid) : result;
        }

        /// <summary>A bound grid posts changed rows: the base sets them on the items, then UpdateGridRows saves them.</summary>
        protected virtual Result BindUpdatedGridRows(GridState grid, out bool bContinue) {
            bContinue = true;
            Result result = Portal.BindRows(this, grid, grid.UpdatedRows, false);
            return result.IsSuccess ? UpdateGridRows(grid) : result;
        }

        /// <summary>Saves the items the added rows were bound into.</summary>
        protected virtual Result AddGridRows(GridState grid) { return Portal.SaveBoundRows(grid); }
        protected virtual Result AddGridRows(GridState grid, string compId) { return AddGridRows(grid); }
        protected virtual Result UpdateGridRows(GridState grid) { return Portal.SaveBoundRows(grid); }
        protected virtual Result UpdateGridRows(GridState grid, string compId) { return UpdateGridRows(grid); }

        internal Result RunBindAddedRows(GridState grid) { bool c; return BindAddedGridRows(grid, out c); }
        internal Result RunBindUpdatedRows(GridState grid) { bool c; return BindUpdatedGridRows(grid, out c); }

        /// <summary>Runs a public method by name on the applet the context names (created when none of that class runs).</summary>
        public static Result CallEventProc(VisualContext ctx, string methodName, object unused, object[] args) {
            VisualApplet applet = Portal.Running.LastOrDefault(a => a.GetType().FullName == ctx.AppletMoniker);
            if (applet == null) {
                Type t = ServerApplication.FindType(ctx.AppletMoniker);
                if (t == null) return new Result(1, ResultSeverity.Error, "No applet " + ctx.AppletMoniker + ".");
                applet = (VisualApplet)Activator.CreateInstance(t);
            }
            VisualContext saved = applet.VContext;
            applet.VContext = ctx;
            ctx.InstanceId = saved.InstanceId;
            try {
                return Portal.Invoke(applet, methodName, args ?? new object[0]);
            } finally {
                applet.VContext = saved;
            }
        }

        internal Result RunInitialLoad() { return InitialLoad(); }
        internal Result RunSetDefaultValues() { return SetDefaultValues(); }
        internal void RunCleanUp() { CleanUpStateSettings(); }
        internal void RunSaveState(bool final) { SaveStateSettings(final); }
        internal Result RunRetrieveState() { return RetrieveStateSettings(); }
        #endregion

        #region State bag
        public object GetStateValue(string key) {
            object v;
            return m_state.TryGetValue(key, out v) ? v : null;
        }

        public T GetStateValue<T>(string key) {
            object v = GetStateValue(key);
            return v is T ? (T)v : default(T);
        }

        public void SaveStateValue(string key, object value) { m_state[key] = value; }

        public void ClearStateValue(string key) { m_state.Remove(key); }
        #endregion

        #region Components
        public object NewComponent(string moniker) { return ServerApplication.NewComponent(moniker, null, CurrentUser); }

        public object NewComponent(string moniker, object user) { return ServerApplication.NewComponent(moniker, null, user); }

        public T NewComponent<T>() where T : class { return ServerApplication.NewComponent<T>(); }
        #endregion

        #region Messages
        public void OpenErrorBox(Exception e) { Portal.Message("Error: " + e.Message); }

        public Result OpenMessageBox(string msg) { Portal.Message(msg); return Result.Success; }

        public Result OpenMessageBox(string msg, CmdShowMessageBox.MessageBoxType type, EventDelegate callback, CmdShowMessageBox.MessageBoxButton buttons) {
            Portal.AskUser(this, msg, callback, buttons.ToString());
            return Result.Success;
        }

        public Result OpenMessageBox(string msg, CmdShowMessageBox.MessageBoxType type, EventDelegate callback, CmdShowMessageBox.MessageBoxButton[] buttons) {
            Portal.AskUser(this, msg, callback, string.Join(", ", buttons.Select(b => b.ToString()).ToArray()));
            return Result.Success;
        }

        public Result SetValidationMessage(string id, string msg) { Portal.Validation(id, msg); return Result.Success; }
        #endregion

        #region Controls
        /// <summary>All pages of this applet, and of the child applets it hosts in its pages.</summary>
        internal IEnumerable<Control> ViewRoots {
            get {
                foreach (ViewEntry v in Views) if (v.Page != null) yield return v.Page;
                foreach (VisualApplet c in HostedChildren) foreach (Control r in c.ViewRoots) yield return r;
            }
        }

        public Control FindControl(string id) { return ViewTree.Find(Page, id); }

        public T FindControl<T>(string id) where T : Control { return FindControl(id) as T; }

        public string GetDecoratedName(string id) {
            Control c = FindControl(id);
            return c == null ? null : ViewTree.Decorated(c);
        }

        /// <summary>The posted value of the control with that (decorated or plain) id.</summary>
        public object GetControlValue(string id) {
            if (id == null) return null;
            GridState.GridCell cell = Portal.EditorCell(this, id);
            if (cell != null) return cell.Value;
            if (VContext.ControlValues.ContainsKey(id)) return VContext.ControlValues[id];
            foreach (DictionaryEntry e in VContext.ControlValues)
                if (((string)e.Key).EndsWith("_" + id)) return e.Value;
            return null;
        }

        /// <summary>The first posted value whose control key contains the fragment.</summary>
        public object GetControlValueContaining(string idPart) {
            foreach (DictionaryEntry e in VContext.ControlValues)
                if (((string)e.Key).Contains(idPart)) return e.Value;
            return null;
        }

        public object GetControlValContaining(string idPart) { return GetControlValueContaining(idPart); }

        public Result SetControlValue(string id, object value) {
            GridState.GridCell cell = id == null ? null : Portal.EditorCell(this, id);
            if (cell != null) { cell.Value = value; return Result.Success; }
            var c = FindControl(id) as IValueControl;
            if (c == null) return new Result(1, ResultSeverity.Error, "No control " + id + ".");
            return Portal.SetValue(this, c, value);
        }

        public Result SetControlValueContaining(string idPart, object value) {
            foreach (DictionaryEntry e in VContext.ControlValues)
                if (((string)e.Key).Contains(idPart)) return SetControlValue((string)e.Key, value);
            return Result.NoDataFound;
        }

        public Result EnableControl(string id, bool enable) {
            var c = FindControl(id) as System.Web.UI.WebControls.WebControl;
            if (c == null) return new Result(1, ResultSeverity.Error, "No control " + id + ".");
            c.Enabled = enable;
            return Result.Success;
        }

        /// <summary>The view's declared validation: every shown, enabled Required box must hold a value.</summary>
        public bool ValidatePageControls() {
            bool valid = true;
            foreach (EditBox box in ViewTree.All(Page).OfType<EditBox>())
                if (box.Required && box.Visible && box.Enabled && string.IsNullOrWhiteSpace(box.Text)) {
                    SetValidationMessage(ViewTree.Decorated(box), "A value is required.");
                    valid = false;
                }
            return valid;
        }

        /// <summary>Validates the child applets hosted in this applet's pages (their OnValidate).</summary>
        public Result ValidateChildApplets() {
            Result result = Result.Success;
            foreach (VisualApplet child in HostedChildren) {
                var m = child.GetType().GetMethod("OnValidate", Type.EmptyTypes);
                if (m != null) result += (Result)m.Invoke(child, null);
            }
            return result;
        }
        #endregion

        #region Views
        public Result SetViewPage(string url) { return Portal.ShowView(this, url, false, null); }

        public Result OpenModalWindow(string url, int width, int height, string title) { return Portal.ShowView(this, url, true, title); }

        public Result CloseModalView(params object[] args) { return Portal.CloseModal(this, args ?? new object[0]); }

        public Result CloseView() { return Portal.Close(this, new object[0]); }

        public Result SwapView(string containerId, string ascxPath) { return Portal.Swap(this, containerId, ascxPath); }

        public Result SwapView(string containerId, string ascxPath, out CmdSwapView cmd) {
            cmd = new CmdSwapView();
            return SwapView(containerId, ascxPath);
        }
        #endregion

        #region Child applets
        public Result CallChildApplet(string moniker) { return CallChildApplet(moniker, null); }

        public Result CallChildApplet(string moniker, EventDelegate onClose, params object[] initArgs) {
            return Portal.StartChild(this, moniker, onClose, initArgs ?? new object[0]);
        }

        public Result AddChildAppletEx(object parent, string moniker, string containerId, string bindPath, object[] initArgs) {
            return Portal.HostChild(this, parent, moniker, containerId, bindPath, initArgs ?? new object[0]);
        }

        public VisualDelegate FindChild(string moniker) {
            VisualApplet c = HostedChildren.FirstOrDefault(a => a.GetType().FullName == moniker);
            return c == null ? null : new VisualDelegate(c);
        }

        public Result CallChildApplet(VisualDelegate child, string methodName, params object[] args) {
            return Portal.Invoke(child.Applet, methodName, args ?? new object[0]);
        }

        public object GetDelegateProperty(VisualDelegate child, string propName) {
            var p = child.Applet.GetType().GetProperty(propName);
            return p == null ? null : p.GetValue(child.Applet, null);
        }
        #endregion
    }

    public class ChildVisualApplet : VisualApplet { }
}

namespace Welririx.UI.Web.Controls {
    public class CmdShowMessageBox {
        public enum MessageBoxType { Information, Confirmation, YesNo, Warning, Error }
        [Flags]
        public enum MessageBoxButton { OK = 1, Yes = 2, No = 4, Cancel = 8, YesNo = Yes | No }
    }
}
