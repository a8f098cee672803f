using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use {
    /// <summary>
    /// Base of the popups that pick an inspection or review result code: lists the results whose
    /// code starts with the typed one (the code of the result handed in, then the search box) and
    /// returns the grid state, keyed by the code, to the caller.
    /// </summary>
    public abstract class UseResultCodePopupApplet : ChildVisualApplet {
        private const string m_Results = "Results";
        private const string m_Grid = "gResults";

        /// <summary>The result entity's name ("InspectionResult").</summary>
        protected abstract string Entity { get; }

        protected override string PageUrl {
            get { return PagePath + "/UseResultCodePopup.aspx"; }
        }

        public override Result InitView(object result) {
            SaveStateValue("Code", ((IComponentCode)result).Code);
            return OpenModalWindow(PageUrl, 500, 400, Entity == "InspectionResult" ? "Inspection Results" : "Review Results");
        }

        protected override Result InitialLoad() {
            Result result = base.InitialLoad();
            if (result.IsSuccess) {
                result = SetControlValue("ebCode", GetStateValue("Code"));
                result += OnSearch();
            }
            return result;
        }

        protected override void CleanUpStateSettings() {
            base.CleanUpStateSettings();
            ClearStateValue("Code");
        }

        public Result OnSearch() {
            IComponentCollection results = (IComponentCollection)NewComponent("Welririx.CDR.Use." + Entity + "Collection");
            if (results == null) {
                return new Result(1, ResultSeverity.Error, "Unable to create the " + Entity + " collection.");
            }
            DBOperativeCollection wheres = new DBOperativeCollection();
            wheres.Add(new IDOperativeByCommonID("CDR.Use", Entity + ".Code", ComparisonOperator.IsLike, Converter.CastToString(GetControlValue("ebCode")) + "%"));
            Result result = results.Load(wheres);
            CompList.Add(results, m_Results);
            return result;
        }

        public Result OnSelect(params object[] val) {
            GridState grid = (GridState)GetControlValue(m_Grid);
            if (grid == null || grid.SelectedKey == null) {
                return SetValidationMessage(m_Grid, "Select a result.");
            }
            return CloseModalView(grid);
        }

        public Result OnCancel() {
            return CloseModalView();
        }
    }

    /// <summary>Popup that picks an inspection result code.</summary>
    public class UseInspectionResultCodePopupApplet : UseResultCodePopupApplet {
        protected override string Entity {
            get { return "InspectionResult"; }
        }
    }

    /// <summary>Popup that picks a review result code.</summary>
    public class UseReviewResultCodePopupApplet : UseResultCodePopupApplet {
        protected override string Entity {
            get { return "ReviewResult"; }
        }
    }
}
