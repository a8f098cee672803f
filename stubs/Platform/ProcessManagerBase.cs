// Stand-in for the missing CDR applet base of the process managers (global namespace
// CDRCommonApplet). Written from the callers in src/; not the maker's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Hosting;
using Welririx.CDR;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace CDRCommonApplet {

    public enum PageValidationMode { None, Cancel }

    public class CDRProcessManagerAppletBase : VisualApplet {

        public static class AppletResultCodes {
            public const long NULLComplist = 3001;
            public const long NOTFOUNDTreeState = 3002;
            public const long FAILEDApplicationTypeCloning = 3003;
            public const long NULLMemoryReference = 3004;
        }

        /// <summary>None: the page need not hold the navigation bar's Cancel button.</summary>
        public PageValidationMode PageValidationMode { get; set; }

        /// <summary>True while an application type is being cloned (state "IsCloningApplication").</summary>
        public bool IsCloningApplication { get { return GetStateValue<bool>("IsCloningApplication"); } }

        /// <summary>Takes the edits the shown grids posted into their bound collections (added rows become new
        /// items, changed rows are set on theirs, deleted keys are taken out); they are stored with their parent.</summary>
        public Result SaveGridData() {
            Result result = Result.Success;
            foreach (Grid grid in ViewTree.All(Page).OfType<Grid>()) {
                GridState state = grid.State;
                var list = state.Source == null ? null : state.Source() as IComponentCollection;
                if (list == null) continue;
                result += Portal.BindRows(this, state, state.AddedRows, true) + Portal.BindRows(this, state, state.UpdatedRows, false);
                foreach (GridState.GridRow row in state.AddedRows) if (row.Item != null) list.Add(row.Item);
                foreach (object key in state.DeletedKeys) list.RemoveByKey(key);
                state.AcceptEdits();
                state.Refresh(true);
            }
            return result;
        }

        /// <summary>Deletes the components whose keys the grid posted as deleted, and takes them out of its collection.</summary>
        public Result DeleteGridRows(GridState grid) {
            Result result = Result.Success;
            var list = grid.Source == null ? null : grid.Source() as IComponentCollection;
            if (list == null) return new Result(1, ResultSeverity.Error, "The grid " + grid.ID + " is not bound to a collection.");
            foreach (object key in grid.DeletedKeys) {
                IComponent item = null;
                list.FindByKey(key, ref item);
                if (item == null) continue;
                result += item.Delete();
                if (result.IsSuccess) list.RemoveByKey(key);
            }
            return result;
        }

        /// <summary>Fills the responsible-account-holder drop-down with the holder kinds.</summary>
        public Result SetRespAccountHolderDropDownProperties(string ddbId) {
            var box = FindControl(ddbId) as DropDownBox;
            if (box == null) return Result.NoDataFound;
            if (!box.Items.Any())
                foreach (string text in new EnumerationUtil(typeof(CDRRespAccountHolder)).DisplayTexts)
                    box.AddItem(new DropDownItem { Text = text, Value = text });
            return Result.Success;
        }

        /// <summary>Opens the platform's search popup (Welririx.Search.SystemSearchApplet) over the stored rows of
        /// the moniker's component; it closes with the grid state keyed by resultField.</summary>
        public Result SystemPopupSearch(string moniker, string resultField, EventDelegate onClose) {
            return OpenGenericSearchWindow(onClose, true, true, moniker, resultField);
        }

        /// <summary>The same search popup; with initialLoad it lists the rows when it opens.</summary>
        public Result OpenGenericSearchWindow(EventDelegate onClose, bool modal, bool initialLoad, string moniker, string field) {
            return CallChildApplet("Welririx.Search.SystemSearchApplet", onClose, modal, initialLoad, moniker, field);
        }

        #region Local strings
        /// <summary>A text of the applet's local resources (web root, "&lt;Applet class&gt;.strings", one key=text a line), formatted with the args.</summary>
        public string LoadLocalString(string key) { return LoadLocalString(key, GetType()); }

        public string LoadLocalString(string key, params string[] fmtArgs) {
            string text = LoadLocalString(key, GetType());
            return fmtArgs == null || fmtArgs.Length == 0 ? text : string.Format(text, fmtArgs);
        }

        public string LoadLocalString(string key, Type resourceOwner) {
            string file = Path.Combine(HostingEnvironment.ApplicationPhysicalPath ?? "", resourceOwner.Name + ".strings");
            if (File.Exists(file))
                foreach (string line in File.ReadAllLines(file)) {
                    int eq = line.IndexOf('=');
                    if (eq > 0 && line.Substring(0, eq).Trim() == key) return line.Substring(eq + 1).Trim().Replace("\\n", "\n");
                }
            return key;
        }

        public Result LoadLocalString(ref string text, string key) {
            text = LoadLocalString(key, GetType());
            return text == key ? Result.NoDataFound : Result.Success;
        }
        #endregion
    }
}
