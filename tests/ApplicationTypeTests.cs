using Xunit;

namespace Welririx.CDR.Use.Tests {

    /// <summary>The formula popup and the category lookup, started as their callers start them.</summary>
    public class PickerTests {

        [Theory]
        [InlineData("Welririx.CDR.Use.UseApplication ExpirationDateFormula \"Formula Popup\" 6804 6805 6806", "3", "Six months after issue", 2)]
        [InlineData("true Welririx.CDR.Use.UseApplication AddOnCondition -1 \"Formula Popup\" 6843 6844 6845", "4", "Has basement", 1)]
        public void FormulaPopup_ListsTheEventsHandlers_AndClosesWithTheChosenOne(string args, string key, string name, int rows) {
            var host = new HostSession("applicationtypes.tsv");
            host.Run("start Welririx.CDR.Use.UseFeeSetupCalcIDPopupApplet " + args);
            string shown = host.Run("show");
            Assert.Contains("[" + key + "] dispName=" + name, shown);
            Assert.Contains("CalcGrid: " + rows + " rows", shown);
            Assert.Contains("Closed with: " + key + " (dispName=" + name, host.Run("row CalcGrid select " + key));
        }

        [Theory]
        [InlineData("3", "Closed with: 3")]
        [InlineData("Root", "Closed with: Root")]
        public void CategoryLookup_ShowsTheCategoryTree_AndClosesWithTheChosenKey(string node, string closed) {
            var host = new HostSession("applicationtypes.tsv");
            host.Run("start Welririx.CDR.Use.CategoryLookupApplet true");
            Assert.Contains("Root \"Root\"\n      2 \"Residential\"\n        3 \"New homes\"", host.Run("show"));
            Assert.Contains(closed, host.Run("node trCategories " + node + " select", "click OnSelect"));
        }
    }
}
