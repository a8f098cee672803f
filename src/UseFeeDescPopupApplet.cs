using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Search;

namespace Welririx.CDR.Use {
    /// <summary>
    /// Popup that picks a fee type of an application type: searches the fee types whose description is
    /// like the typed text (at first the given fee type's description) and returns the grid state to the
    /// caller, keyed by the fee type key, with the cells [0] "FeeType.FeeTypeKey",
    /// [1] "FeeType.FeeLibraryType.FeeCode" and [2] "FeeType.FeeLibraryType.FeeDescription".
    /// </summary>
    public class UseFeeDescPopupApplet : SearchApplet {
        /// <summary>feeType carries the application type whose fee types are listed (all when none)
        /// and the description searched first.</summary>
        public Result InitView(IFeeType feeType) {
            SaveStateValue("ApplicationTypeKey", feeType.ApplicationType.ApplicationTypeKey);
            Result result = base.InitView(true, true, PagePath + "/UseFeeDescPopup.ascx");
            if (result.IsSuccess) {
                result = SetControlValue("ebFeeDescription", feeType.FeeDescription);
            }
            return result;
        }

        /// <summary>Adds the application type to the search terms.</summary>
        protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute) {
            int applicationTypeKey = Converter.CastToInt(GetStateValue("ApplicationTypeKey"));
            if (applicationTypeKey > 1) {
                wheres.Add(new IDOperativeByCommonID("CDR.Use", "FeeType.ApplicationType", ComparisonOperator.Equal, applicationTypeKey));
            }
            return base.PerformSearch(wheres, substitute);
        }
    }
}
