// Stand-in for the missing platform's generic search popup (the one SystemPopupSearch and
// OpenGenericSearchWindow of the CDR applet base open): lists the stored rows of the moniker's
// component whose field is like the typed text and returns the grid state, keyed by that field.
// Written from the callers in src/; not the maker's code.
using System;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Search {

    public class SystemSearchApplet : SearchApplet {
        private const string m_Results = "SearchResults";

        /// <param name="moniker">the component class searched ("Welririx.CDR.Use.StatusCode")</param>
        /// <param name="field">the searched field and the result key ("StatusCode.Code")</param>
        public Result InitView(bool modal, bool initialLoad, string moniker, string field) {
            Type type = ServerApplication.FindType(moniker);
            if (type == null || !typeof(Component).IsAssignableFrom(type))
                return new Result(1, ResultSeverity.Error, "The system search knows no component " + moniker + ".");
            SaveStateValue("Moniker", moniker);
            SaveStateValue("InitLoad", initialLoad);
            string property = field.Substring(field.IndexOf('.') + 1);
            var page = new Page();
            page.Controls.Add(new EditBox { ID = "ebSearch", Bind = field });
            var grid = new Grid { ID = "gSearchResults", Bind = m_Results, DataKey = property, SelectMethod = "OnSelect" };
            grid.Controls.Add(new GridColumn { ID = "gcField", Bind = field, Text = property });
            if (Component.FindProperty(type, "Description") != null)
                grid.Controls.Add(new GridColumn { ID = "gcDescription", Bind = type.Name + ".Description", Text = "Description" });
            page.Controls.Add(grid);
            var bar = new NavigationBar { ID = "nbSearch" };
            bar.Controls.Add(new Button { ID = "btnSearch", Text = "Search", Method = "OnSearch" });
            bar.Controls.Add(new Button { ID = "btnSelect", Text = "Select", Method = "OnSelect" });
            bar.Controls.Add(new Button { ID = "btnCancel", Text = "Cancel", Method = "OnCancel" });
            page.Controls.Add(bar);
            return Portal.ShowBuiltView(this, "SystemSearch", page, modal, "Search");
        }

        /// <summary>Loads the stored rows of the component that meet the terms, in the order of the field.</summary>
        protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute) {
            var results = new StoredRows(ServerApplication.FindType(GetStateValue<string>("Moniker")));
            Grid grid = ViewTree.All(Page).OfType<Grid>().First();
            var order = new DBOperativeCollection();
            order.Add(new IDOperativeByCommonID(null, grid.Columns[0].Bind));
            Result result = results.Load(null, wheres, order);
            CompList.Add(results, m_Results);
            grid.State.ClearData();
            Portal.Redraw(this);
            return result.IsNoDataFound ? Result.NoDataFound : result;
        }

        /// <summary>The stored rows of one component class.</summary>
        private class StoredRows : ComponentCollectionBase {
            public StoredRows(Type itemType) : base(itemType) { }
        }
    }
}
