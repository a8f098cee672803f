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
}
