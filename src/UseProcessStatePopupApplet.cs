using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use {
    /// <summary>
    /// Popup that picks a milestone: lists the milestones of an application type (all of them when the
    /// key is none) in their display order and returns the grid state to the caller, keyed by the
    /// milestone code, with cells bound "ApplicationProcessState.ProcessStateKey",
    /// "ApplicationProcessState.Code" and "ApplicationProcessState.Description".
    /// </summary>
    public class UseProcessStatePopupApplet : ChildVisualApplet {
        private const string m_ProcessStates = "ProcessStates";
        private const string m_Grid = "gProcessStates";

        protected override string PageUrl {
            get { return PagePath + "/UseProcessStatePopup.aspx"; }
        }

        /// <summary>applicationTypeKey: an int, or null for every application type.</summary>
        public Result InitView(bool modal, object applicationTypeKey) {
            Result result = Result.Success;
            try {
                IApplicationProcessStateCollection states = (IApplicationProcessStateCollection)NewComponent("Welririx.CDR.Use.ApplicationProcessStateCollection");
                if (states != null) {
                    int key = Converter.CastToInt(applicationTypeKey);
                    if (key > 1) {
                        states.ApplicationType = key;
                    }
                    states.SetOrderBy("DisplayOrder", OrderByDirection.Ascend);
                    result = states.Load();
                    CompList.Add(states, m_ProcessStates);
                    result = OpenModalWindow(PageUrl, 500, 400, "Milestones");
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
                return SetValidationMessage(m_Grid, "Select a milestone.");
            }
            return CloseModalView(grid);
        }

        public Result OnCancel() {
            return CloseModalView();
        }
    }
}
