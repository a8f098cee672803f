/*
 * Drives the Process Manager through a scripted HostSession and checks the inspection, review and
 * condition type grids by matching the text that the "show" command returns. Every test begins in
 * Open, which expands the tree down to the milestone and selects one node. The test then sends
 * text commands: row add, update and delete; source, click and select for lookups; and node
 * select. Selecting the node again after an edit reloads its grid, so the asserts see what was
 * kept and not only what the grid held. Each theory runs once per grid, and a null or false case
 * skips the access-group check for condition types.
 */
using Xunit;

namespace Welririx.CDR.Use.Tests {

    /// <summary>Process Manager: the inspection, review and condition types of an
    /// application type (BLD) and of its milestone ISSUED, on checktypes.tsv.</summary>
    public class CheckTypeTests {
        /// <summary>
        /// Prefix for every command aimed at the tree control; the node name and the action follow
        /// it.
        /// </summary>
        private const string Tree = "node trProcessManagerTree ";

        /// <summary>A sitting in the Process Manager with the node selected (BLD and its milestone ISSUED expanded).</summary>
        private static HostSession Open(string node) {
            var host = new HostSession("checktypes.tsv");
            // The expand steps open BLD, its types and milestones, and milestone PS@3, so a
            // type-level node and a milestone-level node can both be selected with the same call.
            host.Run("start Welririx.CDR.Use.UseProcessManagerApplet", Tree + "treeNodeApplicationTypes expand", Tree + "TYPE_2@AT expand",
                Tree + "IPS_2@PS expand", Tree + "PS@3 expand", Tree + node + " select");
            // The caller gets the live session and runs every later command in it, so rows added
            // earlier stay visible to later steps.
            return host;
        }

        /// <summary>
        /// Each case gives a type node, its milestone node, the grid, a code defined on the type, a
        /// code added on the milestone, and a code that must not appear under the type node.
        /// </summary>
        [Theory]
        [InlineData("ICAT_2@AT", "PSI_2@PS3", "gridInspectionTypes", "FRM", "FIN", "WIR")]
        [InlineData("PCAT_2@AT", "PSR_2@3", "gridReviewTypes", "PLN", "FIRE", "LOAD")]
        [InlineData("CCAT_2@AT", "PSC_2@PS3", "gridConditionTypes", "SETB", "SOIL", "METER")]
        public void ATypeNodeListsItsTypes_AMilestoneNodeThoseAddedOnThere(string typeNode, string milestoneNode, string grid, string typeLevel, string addedOn, string otherType) {
            var host = Open(typeNode);
            string shown = host.Run("show");
            Assert.Contains("uccTypes_" + grid + ": 3 rows", shown);
            // The trailing " |" ends the cell, so a code cannot match as the start of a longer
            // code.
            Assert.Contains("gcType=" + typeLevel + " |", shown);
            Assert.Contains("gcType=" + addedOn + " |", shown);
            Assert.DoesNotContain("gcType=" + otherType + " |", shown);
            // At the milestone node the same grid narrows to the one row added there. Example: for
            // inspections, 3 rows under ICAT_2@AT become 1 row (FIN) under PSI_2@PS3.
            host.Run(Tree + milestoneNode + " select");
            shown = host.Run("show");
            Assert.Contains("uccTypes_" + grid + ": 1 rows", shown);
            Assert.Contains("gcType=" + addedOn + " | ", shown);
        }

        /// <summary>
        /// accessFolder is the access-group parent expected for new rows, "6" for inspections and
        /// "7" for reviews; null means condition types, which have no access group checked.
        /// </summary>
        [Theory]
        [InlineData("ICAT_2@AT", "PSI_2@PS3", "gridInspectionTypes", "6")]
        [InlineData("PCAT_2@AT", "PSR_2@3", "gridReviewTypes", "7")]
        [InlineData("CCAT_2@AT", "PSC_2@PS3", "gridConditionTypes", null)]
        public void RowsAddedOnTheTypeAndTheMilestone_AreStoredThere_WithTheirAccessGroups(string typeNode, string milestoneNode, string grid, string accessFolder) {
            var host = Open(typeNode);
            // POOL is added while the type node is selected and OCC after the milestone is
            // selected. Selecting the type node again reloads both rows from the store. The quotes
            // keep "Pool barrier" as one value.
            host.Run("row " + grid + " add gcType=POOL \"gcDescription=Pool barrier\"", Tree + milestoneNode + " select",
                "row " + grid + " add gcType=OCC gcDescription=Occupancy", Tree + typeNode + " select");
            string shown = host.Run("show");
            // A row added on the type node gets an empty state with state key 1. A row added on
            // the milestone takes that milestone, ISSUED with key 3. The new keys follow on as 6
            // and 7.
            Assert.Contains("[6] gcKey=6 | gcType=POOL | gcDescription=Pool barrier | gcProcessState= | gcProcessStateKey=1 |", shown);
            Assert.Contains("[7] gcKey=7 | gcType=OCC | gcDescription=Occupancy | gcProcessState=ISSUED | gcProcessStateKey=3 |", shown);
            if (accessFolder == null) return;
            // Stored() returns the stored records as text with tab-separated fields, so each check
            // pins a group name together with its parent.
            string stored = host.Stored();
            Assert.Contains("AccessGroupName=POOL\tAccessGroupParent=" + accessFolder, stored);
            Assert.Contains("AccessGroupName=OCC\tAccessGroupParent=" + accessFolder, stored);
        }

        [Theory]
        [InlineData("ICAT_2@AT", "gridInspectionTypes", true)]
        [InlineData("PCAT_2@AT", "gridReviewTypes", true)]
        [InlineData("CCAT_2@AT", "gridConditionTypes", false)]
        public void AnEditedRowIsStored_ItsAccessGroupRenamed(string typeNode, string grid, bool hasAccessGroup) {
            var host = Open(typeNode);
            // Row 2 gets a new code, description and milestone. Selecting the node again shows the
            // stored result, and APPLIED comes back with its key 2.
            host.Run("row " + grid + " update 2 gcType=CHG gcDescription=Changed gcProcessState=APPLIED", Tree + typeNode + " select");
            Assert.Contains("[2] gcKey=2 | gcType=CHG | gcDescription=Changed | gcProcessState=APPLIED | gcProcessStateKey=2 |", host.Run("show"));
            // The access group is renamed to follow the new code CHG.
            if (hasAccessGroup) Assert.Contains("AccessGroupName=CHG\t", host.Stored());
        }

        [Theory]
        [InlineData("ICAT_2@AT", "gridInspectionTypes", "FRM")]
        [InlineData("PCAT_2@AT", "gridReviewTypes", "PLN")]
        [InlineData("CCAT_2@AT", "gridConditionTypes", null)]
        public void ADeletedRowLeavesTheGridAndTheStore_WithItsAccessGroup(string typeNode, string grid, string accessGroup) {
            var host = Open(typeNode);
            // A successful delete answers with exactly this text. The grid drops to 2 rows at
            // once, before any reload.
            Assert.Equal("Result: Success\n", host.Run("row " + grid + " delete 2"));
            Assert.Contains(grid + ": 2 rows", host.Run("show"));
            host.Run(Tree + typeNode + " select");
            Assert.DoesNotContain("[2] gcKey=2", host.Run("show"));
            // accessGroup is row 2's code, whose access group must also be gone; condition types
            // pass null and skip this check.
            if (accessGroup != null) Assert.DoesNotContain("AccessGroupName=" + accessGroup + "\t", host.Stored());
        }

        /// <summary>
        /// Row 2 changes only its description while row 3 sets a condition and, for inspections, a
        /// fee. The expected row 3 shows those values kept, untouched by row 2's blank fields.
        /// </summary>
        [Theory]
        [InlineData("ICAT_2@AT", "gridInspectionTypes", " \"gcMaxInspFee=Extra inspection fee\" gcFeeCode=EXTRA gcFeeTypeKey=3",
            "[3] gcKey=3 | gcType=FIN | gcDescription=Final | gcProcessState=ISSUED | gcProcessStateKey=3 | gcCondition=Has pool | gcConditionKey=2 | gcMaxInspFormula= | gcMaxInspFormulaKey=1 | gcMaxInspFee=Extra inspection fee | gcFeeCode=EXTRA | gcFeeTypeKey=3 |")]
        [InlineData("CCAT_2@AT", "gridConditionTypes", "",
            "[3] gcKey=3 | gcType=SOIL | gcDescription=Soil report | gcProcessState=ISSUED | gcProcessStateKey=3 | gcCondition=Has pool | gcConditionKey=2")]
        public void RowsEditedTogether_ABlankConditionOrFeeInOneLeavesThoseTheNextRowSets(string typeNode, string grid, string fee, string row3) {
            var host = Open(typeNode);
            // ";" separates the rows of one update command, and each row starts with its key.
            host.Run("row " + grid + " update 2 gcDescription=Changed ; 3 \"gcCondition=Has pool\" gcConditionKey=2" + fee, Tree + typeNode + " select");
            Assert.Contains(row3, host.Run("show"));
        }

        [Fact]
        public void RowsEditedTogether_ATakenCodeInOneLeavesTheNextRowSaved() {
            var host = Open("ICAT_2@AT");
            // Row 2 asks for the taken code PLB and is refused, but row 3 in the same command is
            // still saved.
            Assert.Contains("Inspection Type already exists", host.Run("row gridInspectionTypes update 2 gcType=PLB ; 3 gcDescription=Changed"));
            host.Run(Tree + "ICAT_2@AT select");
            Assert.Contains("[3] gcKey=3 | gcType=FIN | gcDescription=Changed |", host.Run("show"));
        }

        [Theory]
        [InlineData("PCAT_2@AT", "gridReviewTypes", "A review type needs a code.")]
        [InlineData("CCAT_2@AT", "gridConditionTypes", "A condition type needs a code.")]
        public void AnEditedRowThatIsNotSaved_IsReportedAsAFailure(string typeNode, string grid, string message) {
            var host = Open(typeNode);
            // An empty gcType in row 2 must make the whole result a failure that carries the
            // message, even though row 3 is valid.
            string result = host.Run("row " + grid + " update 2 \"gcType=\" ; 3 gcDescription=Changed");
            Assert.DoesNotContain("Result: Success", result);
            Assert.Contains(message, result);
        }

        [Fact]
        public void AnInspectionRowIsFilledThroughItsLookups() {
            var host = Open("ICAT_2@AT");
            // "source grid!column" names the cell a popup fills, "click" opens the popup and "row
            // … select" picks a row. The fee popups follow without their own source line. CalcGrid
            // rows 2, 3, 4, 5 and 7 give Has pool, Three visits, Half rate, North inspectors and
            // Weekdays only. gFeeTypes rows 3 and 2 give EXTRA and REINSP.
            host.Run("source gridInspectionTypes!gcCondition", "click OnInspectionConditionRule", "row CalcGrid select 2",
                "source gridInspectionTypes!gcMaxInspFormula", "click OnMaxInspConditionPopup", "row CalcGrid select 3",
                "click OnMaxInspFeePopup", "row gFeeTypes select 3",
                "source gridInspectionTypes!gcReInspectionFeeFormula", "click OnReInspectionFeeFormulaPopup", "row CalcGrid select 4",
                "click ReInspectionFeePopup", "row gFeeTypes select 2",
                "source gridInspectionTypes!gcAssignGroupFormula", "click OnAssignmentGroupFormulaPopup", "row CalcGrid select 5",
                "source gridInspectionTypes!gcScheduleConditionFormula", "click OnScheduleConditionFormulaPopup", "row CalcGrid select 7",
                "source gridInspectionTypes!gcProcessState", "click ProcessStatePopup", "row gProcessStates select ISSUED",
                "row gridInspectionTypes add gcType=POOL", Tree + "ICAT_2@AT select");
            // All the picks land in the one new row, key 6, together with each picked row's key.
            Assert.Contains("[6] gcKey=6 | gcType=POOL | gcDescription= | gcProcessState=ISSUED | gcProcessStateKey=3 | gcCondition=Has pool | gcConditionKey=2"
                + " | gcMaxInspFormula=Three visits | gcMaxInspFormulaKey=3 | gcMaxInspFee=Extra inspection fee | gcFeeCode=EXTRA | gcFeeTypeKey=3"
                + " | gcReInspectionFee=Reinspection fee | gcReInspectionFeeCode=REINSP | gcReInspectionFeeKey=2 | gcReInspectionFeeFormula=Half rate"
                + " | gcReInspectionFeeFormulaKey=4 | gcAssignGroupFormula=North inspectors | gcAssignGroupFormulaKey=5"
                + " | gcScheduleConditionFormula=Weekdays only | gcScheduleConditionFormulaKey=7", host.Run("show"));
        }

        [Fact]
        public void AReviewRowIsFilledThroughItsLookups() {
            var host = Open("PCAT_2@AT");
            // CalcGrid row 6 gives Plan reviewers, and APPLIED is picked by code and stored with
            // key 2.
            host.Run("source gridReviewTypes!gcCondition", "click OnReviewConditionRule", "row CalcGrid select 2",
                "source gridReviewTypes!gcAssignGroupFormula", "click OnAssignmentGroupFormulaPopup", "row CalcGrid select 6",
                "source gridReviewTypes!gcProcessState", "click ProcessStatePopup", "row gProcessStates select APPLIED",
                "row gridReviewTypes add gcType=POOL", Tree + "PCAT_2@AT select");
            Assert.Contains("[6] gcKey=6 | gcType=POOL | gcDescription= | gcProcessState=APPLIED | gcProcessStateKey=2 | gcCondition=Has pool | gcConditionKey=2"
                + " | gcAssignGroupFormula=Plan reviewers | gcAssignGroupFormulaKey=6", host.Run("show"));
        }

        [Fact]
        public void AConditionRowIsFilledThroughItsLookups_OnAMilestone() {
            // This test opens on the milestone node, so the condition row is added there, with
            // ISSUED picked for it.
            var host = Open("PSC_2@PS3");
            host.Run("source gridConditionTypes!gcCondition", "click OnConditionFormulaRule", "row CalcGrid select 2",
                "source gridConditionTypes!gcProcessState", "click ProcessStatePopup", "row gProcessStates select ISSUED",
                "row gridConditionTypes add gcType=POOL", Tree + "PSC_2@PS3 select");
            Assert.Contains("[6] gcKey=6 | gcType=POOL | gcDescription= | gcProcessState=ISSUED | gcProcessStateKey=3 | gcCondition=Has pool | gcConditionKey=2",
                host.Run("show"));
        }

        /// <summary>
        /// Each case gives a code already used, in lower case, and row 4's own code, followed by
        /// the messages for a duplicate on create, a duplicate on edit and a missing code.
        /// </summary>
        [Theory]
        [InlineData("ICAT_2@AT", "gridInspectionTypes", "frm", "PLB", "Inspection type FRM with Application type BLD already exists.", "Inspection Type already exists", "An inspection type needs a code.")]
        [InlineData("PCAT_2@AT", "gridReviewTypes", "pln", "ZON", "Review type PLN with Application type BLD already exists.", "Review Type already exists", "A review type needs a code.")]
        [InlineData("CCAT_2@AT", "gridConditionTypes", "setb", "TREE", "Condition type SETB with Application type BLD already exists.", "Condition Type already exists", "A condition type needs a code.")]
        public void ASecondTypeOfACodeInTheApplicationType_OrOneWithoutACode_IsRefused(string typeNode, string grid, string code, string row4, string onCreate, string onEdit, string noCode) {
            var host = Open(typeNode);
            Assert.Contains(noCode, host.Run("row " + grid + " add \"gcDescription=No code given\""));
            // The lower-case code is refused and reported in upper case, so the duplicate check
            // does not depend on case.
            Assert.Contains(onCreate, host.Run("row " + grid + " add gcType=" + code));
            // Row 4 cannot take the existing code either. After the reload it keeps row4's code
            // and the grid still holds 3 rows.
            Assert.Contains(onEdit, host.Run("row " + grid + " update 4 gcType=" + code.ToUpperInvariant()));
            host.Run(Tree + typeNode + " select");
            string shown = host.Run("show");
            Assert.Contains(grid + ": 3 rows", shown);
            Assert.Contains("[4] gcKey=4 | gcType=" + row4 + " |", shown);
        }

        /// <summary>
        /// Each case is a row that other data uses: inspection FIN (key 3) is used by milestone
        /// status checks, review ZON (key 4) by at-cost fee types, and condition SOIL and TREE by
        /// something else.
        /// </summary>
        [Theory]
        [InlineData("ICAT_2@AT", "gridInspectionTypes", "3", "Inspection type FIN cannot be deleted: it is used by milestone status checks.")]
        [InlineData("PCAT_2@AT", "gridReviewTypes", "4", "Review type ZON cannot be deleted: it is used by at-cost fee types.")]
        [InlineData("CCAT_2@AT", "gridConditionTypes", "3", "SOIL is In Use.")]
        [InlineData("CCAT_2@AT", "gridConditionTypes", "4", "TREE is In Use.")]
        public void DeletingATypeInUseIsRefused_TheRowStays(string typeNode, string grid, string key, string message) {
            var host = Open(typeNode);
            // The refusal message comes back and row key stays in the grid.
            Assert.Contains(message, host.Run("row " + grid + " delete " + key));
            Assert.Contains("[" + key + "] gcKey=" + key + " |", host.Run("show"));
        }

        [Theory]
        [InlineData("ICAT_2@AT", "gridInspectionTypes", "Couldn't find the selected inspection type in the system.")]
        [InlineData("PCAT_2@AT", "gridReviewTypes", "Couldn't find the selected review type in the system.")]
        [InlineData("CCAT_2@AT", "gridConditionTypes", "Couldn't find the selected condition type or condition in the system.")]
        public void DeletingARowAnotherWindowDeletedIsRefused(string typeNode, string grid, string message) {
            var host = Open(typeNode);
            // A second Process Manager starts in the same session, deletes row 2 and validates.
            // The delete of row 2 that follows then finds no record and gets the message.
            host.Run("start Welririx.CDR.Use.UseProcessManagerApplet", Tree + "treeNodeApplicationTypes expand", Tree + "TYPE_2@AT expand",
                Tree + typeNode + " select", "row " + grid + " delete 2", "click OnValidate");
            Assert.Contains(message, host.Run("row " + grid + " delete 2"));
        }
    }
}
