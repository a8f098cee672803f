using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use {
    /// <summary>
    /// Popup that lists the inspection types of an application type (all of them when the key is 1
    /// or less); the selected rows go back to the caller in the grid state, keyed by
    /// InspectionTypeKey, with cells bound InspectionType.InspectionTypeKey / Code / Description.
    /// </summary>
    public class UseInspectionTypePopupApplet : ChildVisualApplet {
        private const string m_InspectionTypes = "InspectionTypes";
        private const string m_Grid = "gAllCheckTypes";

        protected override string PageUrl {
            get { return PagePath + "/UseInspectionTypePopup.aspx"; }
        }

        public Result InitView(bool modal, object applicationTypeKey) {
            return InitView(modal, Converter.CastToInt(applicationTypeKey), false);
        }

        /// <summary>With effectiveOnly, expired inspection types are left out.</summary>
        public Result InitView(bool modal, int applicationTypeKey, bool effectiveOnly) {
            Result result = Result.Success;
            try {
                IInspectionTypeCollection types = (IInspectionTypeCollection)NewComponent("Welririx.CDR.Use.InspectionTypeCollection");
                if (types != null) {
                    if (applicationTypeKey > 1) {
                        types.ApplicationType = applicationTypeKey;
                    }
                    result = types.Load();
                    if (effectiveOnly) {
                        foreach (IInspectionType type in types) {
                            if (!type.IsEffective) types.Remove(type);
                        }
                    }
                    CompList.Add(types, m_InspectionTypes);
                    result = OpenModalWindow(PageUrl, 500, 400, "Inspection Types");
                }
            } catch (Exception err) {
                OpenErrorBox(err);
            }
            return result;
        }

        /// <summary>Returns the grid with the selected rows to the caller.</summary>
        public Result OnSelect(params object[] val) {
            GridState grid = (GridState)GetControlValue(m_Grid);
            if (grid == null || grid.SelectedRows.Count == 0) {
                return SetValidationMessage(m_Grid, "Select an inspection type.");
            }
            return CloseModalView(grid);
        }

        public Result OnCancel() {
            return CloseModalView();
        }
    }
}
