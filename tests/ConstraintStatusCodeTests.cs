/*
 * Checks, through a scripted HostSession on constraints.tsv, the constraint grids of BLD and its
 * milestones, the status codes linked to a type, and the links between check types and
 * code-violation groups. Select opens the tree, including the group nodes, and selects one node.
 * Each test then edits through row, set, source and click commands and selects the node again to
 * reload it from the store. Two tests compare milestones to show how a setting on one milestone
 * carries to the later ones only. The last test creates a type and a milestone and checks what
 * they start with.
 */
using Xunit;

namespace Welririx.CDR.Use.Tests {

    /// <summary>Process Manager constraints, status codes of a type and code-violation groups, on tests/data/constraints.tsv: BLD (key 2) with milestones APPLIED, REVIEWED, ISSUED (2–4).</summary>
    public class ConstraintStatusCodeTests {
        /// <summary>
        /// Prefix for every command aimed at the tree control.
        /// </summary>
        private const string Tree = "node trProcessManagerTree ";

        /// <summary>Starts the Process Manager with BLD's groups shown, and selects the node.</summary>
        private static HostSession Select(string node) {
            var host = new HostSession("constraints.tsv");
            // Unlike the check-type tests, this also expands 2@AT and GRP_2@AT, so the group nodes
            // such as VCAT and RCAT can be selected.
            host.Run("start Welririx.CDR.Use.UseProcessManagerApplet", Tree + "treeNodeApplicationTypes expand", Tree + "2@AT expand",
                Tree + "TYPE_2@AT expand", Tree + "IPS_2@PS expand", Tree + "GRP_2@AT expand", Tree + node + " select");
            return host;
        }

        [Fact]
        public void TheConstraintsOfATypeAndOfAMilestoneAreShownByName() {
            var host = Select("CSCAT_2@AT");
            string shown = host.Run("show");
            Assert.Contains("uccTypes_gConstraintsGrid: 3 rows", shown);
            // Comparing positions in the output shows the type's constraints are listed by name:
            // Owner Signed, then Start Date, then Valuation.
            Assert.True(shown.IndexOf("gcConstraint=Owner Signed") < shown.IndexOf("gcConstraint=Start Date"));
            Assert.True(shown.IndexOf("gcConstraint=Start Date") < shown.IndexOf("gcConstraint=Valuation"));
            // Type rows carry BLD's key 2 with milestone key 1. Milestone rows, as below, carry
            // the milestone's key with application-type key 1.
            Assert.Contains("gcConstraintKey=5 | gcApplTypeKey=2 | gcMilestoneKey=1 | gcSetting=Required", shown);

            host.Run(Tree + "PS@3 expand", Tree + "PSCS_2@3 select");
            shown = host.Run("show");
            Assert.Contains("uccTypes_gConstraintsGrid: 2 rows", shown);
            Assert.Contains("gcConstraintKey=11 | gcApplTypeKey=1 | gcMilestoneKey=3 | gcSetting=Default", shown);
        }

        [Fact]
        public void AMilestoneSettingIsSaved_AndGoesToTheLaterMilestonesControlsOfItsType() {
            var host = Select("IPS_2@PS");
            // Setting Required on milestone 3 (REVIEWED) changes the saved row itself, key 11.
            host.Run(Tree + "PS@3 expand", Tree + "PSCS_2@3 select", "row gConstraintsGrid update row1 gcSetting=Required");
            Assert.Contains("gcConstraint=Start Date | gcConstraintKey=11 | gcApplTypeKey=1 | gcMilestoneKey=3 | gcSetting=Required", host.Run("show"));
            host.Run(Tree + "PS@4 expand", Tree + "PSCS_2@4 select");
            // The same setting reaches the matching row of the later milestone 4 (ISSUED), key 13.
            Assert.Contains("gcConstraintKey=13 | gcApplTypeKey=1 | gcMilestoneKey=4 | gcSetting=Required", host.Run("show"));
            host.Run(Tree + "PS@2 expand", Tree + "PSCS_2@2 select");
            string earlier = host.Run("show");
            // Rows 9 and 8 of the earlier milestone 2 (APPLIED) stay Default, so the change only
            // moves forward.
            Assert.Contains("gcConstraintKey=9 | gcApplTypeKey=1 | gcMilestoneKey=2 | gcSetting=Default", earlier);
            Assert.Contains("gcConstraintKey=8 | gcApplTypeKey=1 | gcMilestoneKey=2 | gcSetting=Default", earlier);
        }

        [Fact]
        public void ATypesSettingChangesOnlyItsRow() {
            var host = Select("CSCAT_2@AT");
            // A change on the type itself stays on its own row, key 6.
            host.Run("row gConstraintsGrid update row1 gcSetting=DisplayOnly");
            Assert.Contains("gcConstraintKey=6 | gcApplTypeKey=2 | gcMilestoneKey=1 | gcSetting=DisplayOnly", host.Run("show"));
            host.Run(Tree + "PS@4 expand", Tree + "PSCS_2@4 select");
            // Milestone 4's row 13 keeps Default, unlike a change made on a milestone.
            Assert.Contains("gcConstraintKey=13 | gcApplTypeKey=1 | gcMilestoneKey=4 | gcSetting=Default", host.Run("show"));
        }

        [Fact]
        public void TheTypesStatusCodesAreShown() {
            string shown = Select("CSAT_2@AT").Run("show");
            // The status-code node loads its own grid control into uccTypes, and its rows are
            // keyed by code, such as [OPEN].
            Assert.Contains("uccTypes: ~/UseStatusCodesGrid.ascx", shown);
            Assert.Contains("uccTypes_gStatusCodes: 1 rows", shown);
            Assert.Contains("[OPEN] gcCode=OPEN | gcDescription=Open", shown);
        }

        [Fact]
        public void AStatusCodePickedInTheSearchIsLinked() {
            var host = Select("CSAT_2@AT");
            // Typing H into the search and picking HOLD from the results fills the code cell.
            // Adding the row then links HOLD, and the reload shows 2 rows.
            host.Run("source gStatusCodes!gcCode", "click OnStatusCodePopup", "set ebSearch H", "click OnSearch", "row gSearchResults select HOLD",
                "row gStatusCodes add", Tree + "CSAT_2@AT select");
            string shown = host.Run("show");
            Assert.Contains("uccTypes_gStatusCodes: 2 rows", shown);
            Assert.Contains("[HOLD] gcCode=HOLD | gcDescription=On hold", shown);
        }

        [Theory]
        [InlineData("NOPE", "Invalid Status Code")]
        [InlineData("OPEN", "The Status Code has already been defined for this Application Type")]
        public void AnUnknownOrLinkedCodeIsRefused(string code, string message) {
            var host = Select("CSAT_2@AT");
            // set fills the cell and row add submits it. The refusal comes back as a validation
            // message prefixed with grid!column, and nothing is added.
            Assert.Contains("Validation gStatusCodes!gcCode: " + message, host.Run("set gStatusCodes!gcCode " + code, "row gStatusCodes add"));
            host.Run(Tree + "CSAT_2@AT select");
            Assert.Contains("uccTypes_gStatusCodes: 1 rows", host.Run("show"));
        }

        [Fact]
        public void AStatusCodeIsUnlinked() {
            var host = Select("CSAT_2@AT");
            // Rows here are deleted by code rather than by number, and removing OPEN leaves none.
            host.Run("row gStatusCodes delete OPEN", Tree + "CSAT_2@AT select");
            Assert.Contains("uccTypes_gStatusCodes: 0 rows", host.Run("show"));
        }

        [Theory]
        [InlineData("VCAT_2@AT", "grInspTypeCVGrps", "gcInspType", "FRM")]
        [InlineData("RCAT_2@AT", "grReviewTypeCVGrps", "gcReviewType", "PLN")]
        public void TheLinksOfTheTypesTypesAreShown(string node, string grid, string typeColumn, string code) {
            string shown = Select(node).Run("show");
            Assert.Contains("uccTypes_" + grid + ": 1 rows", shown);
            // Each group node lists one link, key 2: a date range, the type's code and group
            // NOISE.
            Assert.Contains("[2] gcKey=2 | gcEffDate=2024-01-01 | gcExpDate=2030-12-31 | " + typeColumn + "=" + code + " | gcCVGrp=NOISE", shown);
        }

        [Theory]
        [InlineData("VCAT_2@AT", "grInspTypeCVGrps", "gcInspType", "CVInspTypePopup")]
        [InlineData("RCAT_2@AT", "grReviewTypeCVGrps", "gcReviewType", "CVReviewTypePopup")]
        public void ALinkIsAddedWithThePickedType(string node, string grid, string typeColumn, string popup) {
            var host = Select(node);
            // The picker's row 5 gives PLB in both grids, and OnSelect confirms it. The link is
            // added with an effective date and group but no expiry date, so it gets key 4 with
            // gcExpDate blank.
            host.Run("source " + grid + "!" + typeColumn, "click " + popup, "row gAllCheckTypes select 5", "click OnSelect",
                "set " + grid + "!gcEffDate 2025-01-01", "set " + grid + "!gcCVGrp SAFETY", "row " + grid + " add", Tree + node + " select");
            string shown = host.Run("show");
            Assert.Contains("uccTypes_" + grid + ": 2 rows", shown);
            Assert.Contains("[4] gcKey=4 | gcEffDate=2025-01-01 | gcExpDate= | " + typeColumn + "=PLB | gcCVGrp=SAFETY", shown);
        }

        [Theory]
        [InlineData("VCAT_2@AT", "grInspTypeCVGrps", "gcInspType", "FRM")]
        [InlineData("RCAT_2@AT", "grReviewTypeCVGrps", "gcReviewType", "PLN")]
        public void ALinksDatesAndGroupAreChanged(string node, string grid, string typeColumn, string code) {
            var host = Select(node);
            // Only the expiry date and the group are changed; the effective date and the type code
            // stay as they were.
            host.Run("row " + grid + " update 2 gcExpDate=2031-06-30 gcCVGrp=SAFETY", Tree + node + " select");
            Assert.Contains("[2] gcKey=2 | gcEffDate=2024-01-01 | gcExpDate=2031-06-30 | " + typeColumn + "=" + code + " | gcCVGrp=SAFETY", host.Run("show"));
        }

        /// <summary>
        /// Refused cases: a type that this application type lacks or that has expired, an unknown
        /// group, a review type already in the group, and an update of a key that does not exist.
        /// </summary>
        [Theory]
        [InlineData("VCAT_2@AT", "grInspTypeCVGrps", "add gcInspType=FIN gcCVGrp=SAFETY", "Unable to find FIN Inspection type in this Application type. Or Inspection Type is expired.")]
        [InlineData("VCAT_2@AT", "grInspTypeCVGrps", "add gcInspType=WIR gcCVGrp=SAFETY", "Unable to find WIR Inspection type in this Application type. Or Inspection Type is expired.")]
        [InlineData("VCAT_2@AT", "grInspTypeCVGrps", "add gcInspType=PLB gcCVGrp=NOPE", "Unable to find Code Violation Group NOPE.")]
        [InlineData("RCAT_2@AT", "grReviewTypeCVGrps", "add gcReviewType=PLN gcCVGrp=NOISE", "Unable to add Review Type. The Review Type PLN already exist in Code Violation Group NOISE.")]
        [InlineData("RCAT_2@AT", "grReviewTypeCVGrps", "update 2 gcKey=99", "Record not found.")]
        public void ARefusedLinkIsNotStored(string node, string grid, string row, string message) {
            var host = Select(node);
            Assert.Contains(message, host.Run("row " + grid + " " + row));
            host.Run(Tree + node + " select");
            string shown = host.Run("show");
            // After each refusal, the reload still shows only the original link with group NOISE.
            Assert.Contains("uccTypes_" + grid + ": 1 rows", shown);
            Assert.Contains("gcCVGrp=NOISE", shown);
        }

        /// <summary>A new type and milestone: the new type DEM (key 4) gets the status codes in effect and the module's
        /// constraints, its new milestone (key 5) the type's constraints.</summary>
        [Fact]
        public void ANewTypeAndMilestoneGetTheirStatusCodesAndConstraints() {
            var host = new HostSession("constraints.tsv");
            // The new type DEM is saved from the Create form and gets key 4, so its nodes are
            // TYPE_4@AT and CSAT_4@AT.
            host.Run("start Welririx.CDR.Use.UseProcessManagerApplet", Tree + "treeNodeApplicationTypes expand", Tree + "2@AT select",
                "click OnCreateApplicationType", "set ebApplicationType DEM", "click OnSaveApplicationType", Tree + "2@AT expand",
                Tree + "TYPE_4@AT expand", Tree + "CSAT_4@AT select");
            string shown = host.Run("show");
            // DEM starts with both OPEN and HOLD, though BLD links only OPEN.
            Assert.Contains("uccTypes_gStatusCodes: 2 rows", shown);
            Assert.Contains("[OPEN] gcCode=OPEN", shown);
            Assert.Contains("[HOLD] gcCode=HOLD", shown);
            host.Run(Tree + "CSCAT_4@AT select");
            shown = host.Run("show");
            Assert.Contains("uccTypes_gConstraintsGrid: 3 rows", shown);
            // The new type's rows carry its key 4 with milestone key 1 and start as Default.
            Assert.Contains("gcConstraint=Owner Signed | gcConstraintKey=16 | gcApplTypeKey=4 | gcMilestoneKey=1 | gcSetting=Default", shown);

            // The new milestone DEMOLISHED gets key 5, and its constraints appear under PSCS_4@5.
            host.Run(Tree + "IPS_4@PS select", "click OnCreateProcessState", "set ebProcessState DEMOLISHED", "click OnProcessStateSave",
                Tree + "IPS_4@PS expand", Tree + "PS@5 expand", Tree + "PSCS_4@5 select");
            shown = host.Run("show");
            Assert.Contains("uccTypes_gConstraintsGrid: 3 rows", shown);
            // The milestone rows carry milestone key 5 with application-type key 1, like BLD's
            // milestone rows.
            Assert.Contains("gcConstraint=Valuation | gcConstraintKey=17 | gcApplTypeKey=1 | gcMilestoneKey=5 | gcSetting=Default", shown);
        }
    }
}
