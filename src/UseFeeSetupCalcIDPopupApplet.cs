using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use {
    /// <summary>
    /// Popup that picks a formula: lists the handlers of the named event of a component (moniker) and
    /// returns the grid state to the caller, keyed by the handler key, with the handler's display name
    /// in the first column "dispName".
    /// </summary>
    public class UseFeeSetupCalcIDPopupApplet : ChildVisualApplet {
        private const string m_Handlers = "Handlers";
        private const string m_Grid = "CalcGrid";

        protected override string PageUrl {
            get { return PagePath + "/UseFeeSetupCalcIDPopup.aspx"; }
        }

        /// <summary>Callers of conditions pass a leading modal flag and a key (-1: any) before the title.</summary>
        public Result InitView(bool modal, string moniker, string eventName, int key, string title, int eventId, int appTypeId, int moduleId) {
            return InitView(moniker, eventName, title, eventId, appTypeId, moduleId);
        }

        /// <summary>Loads the handlers of the event and opens the popup.</summary>
        public Result InitView(string moniker, string eventName, string title, int eventId, int appTypeId, int moduleId) {
            Result result = Result.Success;
            try {
                IWelririxEvent srcEvent = (IWelririxEvent)NewComponent("Welririx.Core.WelririxEvent");
                srcEvent.ProductFamilyName = Moniker.GetFamilyName(moniker);
                srcEvent.BusinessObjectName = Moniker.GetCompName(moniker);
                srcEvent.Name = eventName;
                IEventHandlerCollection handlers = (IEventHandlerCollection)NewComponent("Welririx.Core.EventHandlerCollection");
                result = srcEvent.Load();
                if (result.IsSuccess && !result.IsNoDataFound) {
                    handlers = srcEvent.AssociatedEvents;
                    result = handlers.Load();
                }
                CompList.Add(handlers, m_Handlers);
                result = OpenModalWindow(PageUrl, 500, 400, title);
            } catch (Exception err) {
                OpenErrorBox(err);
            }
            return result;
        }

        /// <summary>Returns the grid with the chosen formula to the caller.</summary>
        public Result OnSelect(params object[] val) {
            GridState grid = (GridState)GetControlValue(m_Grid);
            if (grid == null || grid.SelectedKey == null) {
                return SetValidationMessage(m_Grid, "Select a formula.");
            }
            return CloseModalView(grid);
        }

        public Result OnCancel() {
            return CloseModalView();
        }
    }
}
