/*
 * Each test drives the module through a text host, one command line at a time: "start" opens an
 * applet, "show" prints its fields and trees, and "set", "click", "node … select", "row … select"
 * and "answer" act on it. The output is checked for messages and tree lines. Sitting runs each
 * test on its own copy of tests/data/applicationtypes.tsv, and then reads the store's
 * tab-separated rows back from that copy. Those rows start with the class name and hold Name=Value
 * fields. This shows what was written, not only what the screen shows.
 */
using System;
using System.IO;
using System.Linq;
using Welririx.Host;
using Xunit;

namespace Welririx.CDR.Use.Tests {

    /// <summary>The formula popup and the category lookup, started as their callers start them.</summary>
    public class PickerTests {

        /// <summary>
        /// The two rows start the popup with the two argument lists its callers use. The test
        /// checks that the grid lists the expected number of rows, including the one with the given
        /// key and dispName. Selecting that row must close the popup and return both the key and
        /// the name.
        /// </summary>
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

        /// <summary>
        /// A numbered node closes the lookup with its key. The root closes it with "Root", the
        /// node's own name, as the first row's "3" shows.
        /// </summary>
        [Theory]
        [InlineData("3", "Closed with: 3")]
        [InlineData("Root", "Closed with: Root")]
        public void CategoryLookup_ShowsTheCategoryTree_AndClosesWithTheChosenKey(string node, string closed) {
            var host = new HostSession("applicationtypes.tsv");
            host.Run("start Welririx.CDR.Use.CategoryLookupApplet true");
            // Each level is indented two more spaces: Residential (2) sits under Root, and New
            // homes (3) sits under Residential.
            Assert.Contains("Root \"Root\"\n      2 \"Residential\"\n        3 \"New homes\"", host.Run("show"));
            Assert.Contains(closed, host.Run("node trCategories " + node + " select", "click OnSelect"));
        }
    }

    /// <summary>The Process Manager's categories and application types, on tests/data/applicationtypes.tsv.</summary>
    public class ApplicationTypeTests {
        /// <summary>
        /// Tree nodes are addressed as the tests show them: treeNodeApplicationTypes is the types
        /// root, "n@AT" is category n and "TYPE_n@AT" is application type n.
        /// </summary>
        private const string Tree = "node trProcessManagerTree ";

        /// <summary>A sitting whose data file the test reads back (the store's rows, e.g. access groups).</summary>
        private sealed class Sitting {
            private readonly HostRunner m_runner;
            public readonly string Data = Path.Combine(Path.GetTempPath(), "welririx-" + Guid.NewGuid().ToString("N") + ".tsv");

            /// <summary>
            /// The data file is copied before the runner is made, because the runner is handed the
            /// copy's path. The loop climbs from the test's base directory until it finds the
            /// folder holding src/Web.config. If no ancestor has one, GetDirectoryName eventually
            /// gives null and Path.Combine throws.
            /// </summary>
            public Sitting() {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                File.Copy(Path.Combine(dir, "data", "applicationtypes.tsv"), Data);
                while (!File.Exists(Path.Combine(dir, "src", "Web.config"))) dir = Path.GetDirectoryName(dir);
                m_runner = HostRunner.Create(Path.Combine(dir, "src"), Data);
                // Every test starts here: the manager is open, the types root is expanded, and so
                // is category 2. Category 2's children are therefore already listed.
                Run("start Welririx.CDR.Use.UseProcessManagerApplet", Tree + "treeNodeApplicationTypes expand", Tree + "2@AT expand");
            }

            /// <summary>
            /// Runs the lines in order but returns only the last one's output. Assertions therefore
            /// see the final command alone, and an empty call returns "".
            /// </summary>
            public string Run(params string[] lines) {
                string output = "";
                foreach (string line in lines) output = m_runner.Execute(line);
                return output;
            }

            /// <summary>The stored rows of a class that hold the text.</summary>
            public string[] Rows(string className, string text) {
                return File.ReadAllLines(Data).Where(l => l.StartsWith(className + "\t") && l.Contains(text)).ToArray();
            }

            /// <summary>
            /// The tab after the name keeps "ELE" from matching the "ELEC" group.
            /// </summary>
            public bool HasGroup(string name, string parent) {
                return Rows("Welririx.Core.AccessControl.AccessGroup", "AccessGroupName=" + name + "\t").Any(r => r.Contains("AccessGroupParent=" + parent));
            }
        }

        /// <summary>
        /// "New homes" is category 3, under Residential. It is refused even when the new category
        /// is added under the root, so the name check spans the whole tree. The accepted category
        /// gets key 4, indented six spaces under the root or eight under category 2.
        /// </summary>
        [Theory]
        [InlineData("treeNodeApplicationTypes", "\n      4@AT")]
        [InlineData("2@AT", "\n        4@AT")]
        public void ACategoryIsCreatedUnderTheRootOrACategory_ADuplicateNameIsRefused(string parent, string node) {
            var s = new Sitting();
            s.Run(Tree + parent + " select", "click OnAddCategory", "set ebCatName \"New homes\"");
            Assert.Contains("Category New homes already exists.", s.Run("click OnSaveCategory"));
            s.Run("set ebCatName Commercial", "click OnSaveCategory");
            Assert.Contains(node + " \"Commercial\"", s.Run("show"));
            // Single proves the refused save wrote nothing and the accepted one wrote exactly one
            // row.
            Assert.Single(s.Rows("Welririx.CDR.Use.ApplicationTypeCategory", "CategoryName=Commercial"));
        }

        [Fact]
        public void ACategoryIsRenamed_OrSavedUnderItsOwnName_AnotherCategorysNameIsRefused() {
            var s = new Sitting();
            s.Run(Tree + "3@AT select", "click OnUpdateCategory");
            Assert.Contains("ebCatName = New homes", s.Run("show"));
            Assert.Contains("Category Residential already exists.", s.Run("set ebCatName Residential", "click OnSaveCategory"));
            Assert.Contains("view: ~/UseProcessManagerTree.aspx", s.Run("set ebCatName \"New homes\"", "click OnSaveCategory"));
            // The category is selected again because the previous save returned to the tree.
            s.Run(Tree + "3@AT select", "click OnUpdateCategory", "set ebCatName \"Single homes\"", "click OnSaveCategory");
            Assert.Contains("3@AT \"Single homes\"", s.Run("show"));
            Assert.Single(s.Rows("Welririx.CDR.Use.ApplicationTypeCategory", "CategoryName=Single homes"));
        }

        [Fact]
        public void AnEmptyCategoryIsDeleted_OneHoldingCategoriesOrTypesIsRefused() {
            var s = new Sitting();
            Assert.Contains("Remove child nodes before deleting this category.", s.Run(Tree + "2@AT select", "click OnDeleteCategory"));
            s.Run(Tree + "treeNodeApplicationTypes select", "click OnAddCategory", "set ebCatName Commercial", "click OnSaveCategory");
            Assert.Contains("Question: Are you sure you want to delete this category?", s.Run(Tree + "4@AT select", "click OnDeleteCategory"));
            s.Run("answer Yes");
            Assert.DoesNotContain("Commercial", s.Run("show"));
            Assert.Empty(s.Rows("Welririx.CDR.Use.ApplicationTypeCategory", "Commercial"));
        }

        [Fact]
        public void ATypeIsCreatedInACategory_WithItsFormulaAndAccessGroup_ADuplicateCodeIsRefused() {
            var s = new Sitting();
            s.Run(Tree + "2@AT select", "click OnCreateApplicationType", "set ebApplicationType ELE", "set ebDescription \"Demolition permit\"");
            Assert.Contains("Application type ELE already exists.", s.Run("click OnSaveApplicationType"));
            s.Run("set ebApplicationType DEM", "click ebExpireDateFormula", "row CalcGrid select 3");
            Assert.Contains("ebExpireDateFormula = Six months after issue", s.Run("show"));
            s.Run("set ddbRespAccountHolder Owner", "click OnSaveApplicationType");
            Assert.Contains("TYPE_5@AT \"DEM - Demolition permit\"", s.Run("show"));
            Assert.Contains("ExpirationDateFormula=3", s.Rows("Welririx.CDR.Use.ApplicationType", "Name=DEM").Single());
            Assert.Contains("RespAccountHolder=Owner", s.Rows("Welririx.CDR.Use.ApplicationType", "Name=DEM").Single());
            Assert.Contains("ApplicationTypeCategory=2", s.Rows("Welririx.CDR.Use.ApplicationType", "Name=DEM").Single());
            Assert.True(s.HasGroup("DEM", "3174"));
        }

        [Fact]
        public void ATypeIsEdited_ItsAccessGroupRenamed_AnotherTypesCodeIsRefused() {
            var s = new Sitting();
            s.Run(Tree + "TYPE_3@AT select", "click OnOpenApplicationType");
            Assert.Contains("ebApplicationType = ELE", s.Run("show"));
            s.Run("set ebApplicationType BLD");
            Assert.Contains("Application type BLD already exists.", s.Run("click OnSaveApplicationType"));
            s.Run("set ebApplicationType ELEC", "set ebDescription \"Electrical work\"", "click ebExpireDateFormula", "row CalcGrid select 2",
                "set ddbRespAccountHolder Contractor", "click OnSaveApplicationType");
            Assert.Contains("TYPE_3@AT \"ELEC - Electrical work\"", s.Run("show"));
            Assert.Contains("ExpirationDateFormula=2", s.Rows("Welririx.CDR.Use.ApplicationType", "Name=ELEC").Single());
            Assert.True(s.HasGroup("ELEC", "3174"));
            Assert.False(s.HasGroup("ELE", "3174"));
            // Reopening the type confirms that the dropdown value was stored, not just shown.
            s.Run(Tree + "TYPE_3@AT select", "click OnOpenApplicationType");
            Assert.Contains("ddbRespAccountHolder = Contractor", s.Run("show"));
        }

        [Fact]
        public void ATypeIsCreatedBasedOnAnother_InTheChosenCategory_WithItsUnexpiredChildren() {
            var s = new Sitting();
            s.Run(Tree + "TYPE_2@AT select", "click OnCloneApplicationType", "set ebApplicationType ELE");
            Assert.Contains("Application type ELE already exists.", s.Run("click OnSaveApplicationType"));
            s.Run("set ebApplicationType ADD", "set ebDescription \"Addition permit\"", "click ebCategory", "node trCategories 3 select", "click OnSelect");
            Assert.Contains("ebCategory = New homes", s.Run("show"));
            s.Run("click OnSaveApplicationType", Tree + "2@AT expand", Tree + "3@AT expand");
            Assert.Contains("TYPE_5@AT \"ADD - Addition permit\"", s.Run("show"));
            Assert.Contains("ApplicationTypeCategory=3", s.Rows("Welririx.CDR.Use.ApplicationType", "Name=ADD").Single());
            // The Select maps each row to "FRM", so a failing assertion prints any unexpected row
            // whole.
            Assert.Equal(new[] { "FRM" }, s.Rows("Welririx.CDR.Use.InspectionType", "ApplicationType=5\t").Select(r => r.Contains("Code=FRM") ? "FRM" : r).ToArray());
            Assert.Equal(2, s.Rows("Welririx.CDR.Use.InspectionType", "ApplicationType=2\t").Length);
            // The second tab field is a row's key. The clone's FILED milestone must point to the
            // clone's own CLEARED key, so copied links are remapped. The appended "\t" lets a
            // field at the end of the line still match.
            string[] milestones = s.Rows("Welririx.CDR.Use.ApplicationProcessState", "ApplicationType=5\t");
            string cleared = milestones.Single(r => r.Contains("Code=CLEARED")).Split('\t')[1];
            Assert.Contains("DefaultNextState=" + cleared + "\t", milestones.Single(r => r.Contains("Code=FILED")) + "\t");
            Assert.True(s.HasGroup("ADD", "3174"));
            // The clone also gets an "Inspection" access group under its own ADD group.
            string add = s.Rows("Welririx.Core.AccessControl.AccessGroup", "AccessGroupName=ADD\t").Single().Split('\t')[1];
            Assert.True(s.HasGroup("Inspection", add));
        }

        [Fact]
        public void ATypeIsMovedToAnotherCategory() {
            var s = new Sitting();
            s.Run(Tree + "TYPE_3@AT select", "click OnChangeApplicationTypeCategory", "click ebCategory", "node trCategories 3 select", "click OnSelect");
            Assert.Contains("ebCategory = New homes", s.Run("show"));
            s.Run("click OnSaveChangeApplicationTypeCategory", Tree + "2@AT expand", Tree + "3@AT expand");
            Assert.Contains("        3@AT \"New homes\"", s.Run("show"));
            Assert.Contains("          TYPE_3@AT \"ELE - Electrical permit\"", s.Run("show"));
            Assert.Contains("ApplicationTypeCategory=3", s.Rows("Welririx.CDR.Use.ApplicationType", "Name=ELE").Single());
        }

        [Fact]
        public void AnUnusedTypeIsDeletedWithItsAccessGroup() {
            var s = new Sitting();
            Assert.Contains("Question: Are you sure you want to delete this application type?", s.Run(Tree + "TYPE_3@AT select", "click OnDeleteApplicationType"));
            s.Run("answer Yes");
            Assert.DoesNotContain("TYPE_3@AT", s.Run("show"));
            Assert.Empty(s.Rows("Welririx.CDR.Use.ApplicationType", "Name=ELE"));
            Assert.False(s.HasGroup("ELE", "3174"));
        }

        [Theory]
        [InlineData("TYPE_2@AT", "Remove child nodes before deleting this application type.")]
        [InlineData("TYPE_4@AT", "Unable to delete the record.  Use Applications are currently using this type.")]
        public void ATypeWithCheckTypesOrUsedByAnApplicationIsNotDeleted(string node, string message) {
            var s = new Sitting();
            s.Run(Tree + "3@AT expand");
            string output = s.Run(Tree + node + " select", "click OnDeleteApplicationType");
            Assert.Contains(message, output);
            Assert.DoesNotContain("Question", output);
            Assert.Contains(node, s.Run("show"));
        }
    }
}
