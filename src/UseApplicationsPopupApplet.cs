using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use {
    /// <summary>
    /// Popup that lists the application types; the chosen row's key is the application type code,
    /// returned to the caller in the grid state.
    /// </summary>
    public class UseApplicationsPopupApplet : ChildVisualApplet {
        private const string m_ApplicationTypes = "ApplicationTypes";
        private const string m_Grid = "gApplications";

        protected override string PageUrl {
            get { return PagePath + "/UseApplicationsPopup.aspx"; }
        }

        /// <summary>Loads every application type and opens the popup.</summary>
        public Result InitView(bool modal) {
            Result result = Result.Success;
            try {
                IApplicationTypeCollection types = (IApplicationTypeCollection)NewComponent("Welririx.CDR.Use.ApplicationTypeCollection");
                if (types != null) {
                    result = types.Load();
                    CompList.Add(types, m_ApplicationTypes);
                    result = OpenModalWindow(PageUrl, 500, 400, "Application Types");
                }
            } catch (Exception err) {
                OpenErrorBox(err);
            }
            return result;
        }

        /// <summary>Returns the grid with the chosen row to the caller.</summary>
        public Result OnSelect(params object[] val) {
            GridState grid = (GridState)GetControlValue(m_Grid);
            if (grid == null || grid.SelectedKey == null) {
                return SetValidationMessage(m_Grid, "Select an application type.");
            }
            return CloseModalView(grid);
        }

        public Result OnCancel() {
            return CloseModalView();
        }
    }
}
