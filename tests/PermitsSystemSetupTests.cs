/*
 * Drives the permits system setup applet through a HostSession with text commands and checks its
 * printed output. One test checks that saved field values come back when the applet is started
 * again, and that a second save keeps the fields it did not touch. The other checks that the
 * property option is stored and that the asset entry and checkbox stay unavailable.
 */
using Xunit;

namespace Welririx.CDR.Use.Tests {

    public class PermitsSystemSetupTests {
        /// <summary>
        /// Used both to open the applet and to restart it, so a later "show" reads back what was
        /// saved rather than what the form still holds.
        /// </summary>
        private const string Start = "start Welririx.CDR.Use.UsePermitsSystemSetupApplet";

        [Fact]
        public void SavedValuesShowOnTheNextStart_AndASecondSaveUpdatesTheSameRow() {
            var host = new HostSession();
            host.Run(Start, "set ebCashBudgetNo 100-200", "set ebRevenueBudgetNo 100-400");
            Assert.Contains("view: (none)", host.Run("click OnPermitsSetupSave"));
            Assert.Contains("ebCashBudgetNo = 100-200", host.Run(Start, "show"));
            // Only ebCashBudgetNo changes here, so the next checks show that the stored row is
            // updated in place: ebRevenueBudgetNo keeps its earlier value.
            host.Run("set ebCashBudgetNo 555", "click OnPermitsSetupSave");
            string shown = host.Run(Start, "show");
            Assert.Contains("ebCashBudgetNo = 555", shown);
            Assert.Contains("ebRevenueBudgetNo = 100-400", shown);
        }

        [Fact]
        public void PropertyOptionIsStored_AndTheAssetChoiceIsRefusedWithoutLicence() {
            var host = new HostSession();
            string shown = host.Run(Start, "show");
            // Before any save, the asset entry is missing from dbPropertyOption and cbEnableAsset
            // is hidden and False.
            Assert.DoesNotContain("Asset=Assets", shown);
            Assert.Contains("cbEnableAsset = False [hidden]", shown);
            // The entry is set as "Parcel", but the checks after the restart expect it to be shown
            // as "Parcels".
            host.Run("set dbPropertyOption Parcel", "click dbPropertyOption", "click OnPermitsSetupSave");
            Assert.Contains("dbPropertyOption = Parcels", host.Run(Start, "show"));
            // Both refusals leave the form unchanged, and the save that follows still stores
            // Parcels with the checkbox unticked.
            Assert.Contains("\"Assets\" is not an entry of dbPropertyOption; nothing was changed.", host.Run("set dbPropertyOption Assets"));
            Assert.Contains("cbEnableAsset is hidden; nothing was changed.", host.Run("set cbEnableAsset true"));
            host.Run("click dbPropertyOption", "click OnPermitsSetupSave");
            shown = host.Run(Start, "show");
            Assert.Contains("dbPropertyOption = Parcels", shown);
            Assert.Contains("cbEnableAsset = False [hidden]", shown);
        }
    }
}
