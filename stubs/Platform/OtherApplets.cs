// Stand-ins for other modules' popup applets that this module calls by name. Each lists stored rows
// in a view built in code and returns the chosen row as its callers expect. Not the maker's code.
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR {

    /// <summary>Lists the work groups (filter groups of kind AW); the chosen row's key is the group's name.</summary>
    public class WorkGroupSearchPopupApplet : ChildVisualApplet {
        private const string m_Groups = "WorkGroups";

        public Result InitView(string dataset) {
            var groups = NewComponent("Welririx.CDR.Use.FilterGroupCollection") as IComponentCollection;
            if (groups == null) return new Result(1, ResultSeverity.Error, "No filter groups.");
            var wheres = new DBOperativeCollection();
            wheres.Add(new IDOperativeByCommonID(dataset, "FilterGroup.GroupType", ComparisonOperator.Equal, "AW"));
            groups.Load(wheres);
            CompList.Add(groups, m_Groups);
            var page = new Page();
            var grid = new Grid { ID = "gWorkGroups", Bind = m_Groups, DataKey = "Name", SelectMethod = "OnSelect" };
            grid.Controls.Add(new GridColumn { ID = "gcName", Bind = "Name", Text = "Work Group" });
            page.Controls.Add(grid);
            return Portal.ShowBuiltView(this, "WorkGroupSearchPopup", page, true, "Work Groups");
        }

        public Result OnSelect(params object[] val) {
            var grid = (GridState)GetControlValue("gWorkGroups");
            if (grid.SelectedKey == null) return SetValidationMessage("gWorkGroups", "Select a work group.");
            return CloseModalView(grid);
        }
    }

    /// <summary>The fee library's popup: lists the library fee types of a product family and fee class (those
    /// whose code and description begin with the ones typed); the chosen row's key is the fee type key.</summary>
    public class FeeLibraryPopupApplet : ChildVisualApplet {
        private const string m_Library = "FeeLibrary";

        public Result InitView(CDRProductFamily family, ApplicationFeeType feeClass, string code, string description) {
            var wheres = new DBOperativeCollection();
            wheres.Add(new IDOperativeByCommonID(null, "FeeType.CDRProductFamily", ComparisonOperator.Equal, family));
            wheres.Add(new IDOperativeByCommonID(null, "FeeType.FeeClass", ComparisonOperator.Equal, feeClass));
            wheres.Add(new IDOperativeByCommonID(null, "FeeType.FeeCode", ComparisonOperator.IsLike, (code ?? "").Trim() + "%"));
            wheres.Add(new IDOperativeByCommonID(null, "FeeType.FeeDescription", ComparisonOperator.IsLike, (description ?? "").Trim() + "%"));
            var library = new LibraryRows();
            library.Load(wheres);
            CompList.Add(library, m_Library);
            var page = new Page();
            var grid = new Grid { ID = "gFeeLibrary", Bind = m_Library, DataKey = "FeeTypeKey", SelectMethod = "OnSelect" };
            grid.Controls.Add(new GridColumn { ID = "gcFeeCode", Bind = "FeeCode", Text = "Code" });
            grid.Controls.Add(new GridColumn { ID = "gcFeeDescription", Bind = "FeeDescription", Text = "Description" });
            page.Controls.Add(grid);
            return Portal.ShowBuiltView(this, "FeeLibraryPopup", page, true, "Fee Library");
        }

        public Result OnSelect(params object[] val) {
            var grid = (GridState)GetControlValue("gFeeLibrary");
            if (grid.SelectedKey == null) return SetValidationMessage("gFeeLibrary", "Select a fee type.");
            return CloseModalView(grid);
        }

        private class LibraryRows : ComponentCollection<IFeeType> { }
    }
}
