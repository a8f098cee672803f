using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use {
    /// <summary>
    /// Base of the popups that pick inspection, review or condition types: lists the types of an
    /// application type (all of them when the key is 1 or less) and returns the grid state with the
    /// selected rows to the caller, keyed by the type key, with cells bound "&lt;Type&gt;.&lt;Type&gt;Key",
    /// "&lt;Type&gt;.Code" and "&lt;Type&gt;.Description".
    /// </summary>
    public abstract class UseCheckTypePopupApplet : ChildVisualApplet {
        private const string m_Types = "CheckTypes";
        private const string m_Grid = "gAllCheckTypes";

        /// <summary>The moniker of the type collection.</summary>
        protected abstract string CollectionMoniker { get; }

        /// <summary>The popup's title.</summary>
        protected abstract string Title { get; }

        public Result InitView(bool modal, object applicationTypeKey) {
            return InitView(modal, Converter.CastToInt(applicationTypeKey), false);
        }

        /// <summary>With effectiveOnly, expired types are left out.</summary>
        public Result InitView(bool modal, int applicationTypeKey, bool effectiveOnly) {
            Result result = Result.Success;
            try {
                IComponentCollection types = (IComponentCollection)NewComponent(CollectionMoniker);
                if (types != null) {
                    if (applicationTypeKey > 1) {
                        result = types.SetProperty("ApplicationType", applicationTypeKey);
                    }
                    result = types.Load();
                    if (effectiveOnly) {
                        foreach (IComponent type in types) {
                            if (!type.IsEffective) types.Remove(type);
                        }
                    }
                    CompList.Add(types, m_Types);
                    result = OpenModalWindow(PageUrl, 500, 400, Title);
                    // The status-check caller finds the code column by its ID as the bound path
                    // ("InspectionType.Code"), which a markup ID cannot hold.
                    Grid grid = FindControl<Grid>(m_Grid);
                    if (grid != null) {
                        foreach (GridColumn column in grid.Columns) column.ID = column.Bind;
                    }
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
                return SetValidationMessage(m_Grid, "Select a type.");
            }
            return CloseModalView(grid);
        }

        public Result OnCancel() {
            return CloseModalView();
        }
    }
}
