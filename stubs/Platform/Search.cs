// Stand-in for the missing platform's search popup (namespace Welririx.Search): a view with search
// boxes (their Bind is the searched path) and a result grid (its Moniker is the collection searched).
// Written from the callers in src/; not the maker's code.
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Search {

    public class SearchApplet : ChildVisualApplet {

        protected Result InitView(bool modal, string ascxPath) { return InitView(modal, false, ascxPath); }

        /// <summary>Shows the search view; with initialLoad the search runs when it first shows.</summary>
        protected Result InitView(bool modal, bool initialLoad, string ascxPath) {
            SaveStateValue("InitLoad", initialLoad);
            return Portal.ShowControlView(this, ascxPath, modal, "Search");
        }

        protected override Result InitialLoad() {
            Result result = base.InitialLoad();
            if (result.IsSuccess && GetStateValue<bool>("InitLoad")) result = OnSearch();
            return result;
        }

        private Grid ResultGrid { get { return ViewTree.All(Page).OfType<Grid>().FirstOrDefault(); } }

        /// <summary>Each filled search box gives a LIKE term on its path (a trailing % is added).</summary>
        public Result OnSearch() {
            var wheres = new DBOperativeCollection();
            foreach (EditBox box in ViewTree.All(Page).OfType<EditBox>().Where(b => !string.IsNullOrEmpty(b.Bind) && !string.IsNullOrEmpty(b.Text))) {
                string pattern = box.Text.Contains("%") ? box.Text : box.Text + "%";
                wheres.Add(new IDOperativeByCommonID("CDR.Use", box.Bind, ComparisonOperator.IsLike, pattern));
            }
            return PerformSearch(wheres, false);
        }

        /// <summary>Loads the result grid's collection with the terms and redraws the grid.</summary>
        protected virtual Result PerformSearch(DBOperativeCollection wheres, bool substitute) {
            Grid grid = ResultGrid;
            if (grid == null || grid.Moniker == null) return new Result(1, ResultSeverity.Error, "The search view has no result grid.");
            var results = NewComponent(grid.Moniker) as IComponentCollection;
            if (results == null) return new Result(1, ResultSeverity.Error, "Unknown collection " + grid.Moniker + ".");
            Result result = results.Load(wheres);
            CompList.Add(results, grid.Bind);
            grid.State.ClearData();
            Portal.Redraw(this);
            return result.IsNoDataFound ? Result.NoDataFound : result;
        }

        /// <summary>Returns the grid with the chosen row to the caller.</summary>
        public Result OnSelect(params object[] val) {
            Grid grid = ResultGrid;
            if (grid == null || grid.State.SelectedKey == null) return SetValidationMessage(grid == null ? "" : grid.ID, "Select a row.");
            return CloseModalView(grid.State);
        }

        public Result OnCancel() { return CloseModalView(); }
    }
}
