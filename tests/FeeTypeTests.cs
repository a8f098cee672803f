/*
 * Scripts the Process Manager applet against fees.tsv to check fee types and fee groups. It checks
 * which fee types each fees node lists, adding and editing through each kind's modal form, the
 * rules for refusing a save or a delete, and the lookup popups and swap controls on the fee form.
 * FeeTypeTests.Open starts a fresh session, expands the tree down to the milestone level and then
 * runs the test's own commands. FeeGroupTests.Open only expands treeNodeFeeSchedules. Row keys in
 * the cases refer to the fee types listed in the class summary, and new fee types show as key 8.
 */
using Xunit;

namespace Welririx.CDR.Use.Tests {

    /// <summary>Process Manager fee types on fees.tsv: application type BLD (2) with milestones
    /// APPLIED (2) and ISSUED (3); fee types 2 PERMIT, 3 DEP (an inspection type's maximum fee), 4 ADEP at
    /// ISSUED (a fee status check's), 5 HOUR (at cost, inspection FRM), 6 PLAN at APPLIED (a fee's), 7 REC.</summary>
    public class FeeTypeTests {
        private const string Tree = "node trProcessManagerTree ";

        /// <summary>
        /// Extra commands run after the expansion, so a test can select a node and act on it in one
        /// call.
        /// </summary>
        private static HostSession Open(params string[] lines) {
            var host = new HostSession("fees.tsv");
            host.Run("start Welririx.CDR.Use.UseProcessManagerApplet", Tree + "treeNodeApplicationTypes expand", Tree + "TYPE_2@AT expand",
                Tree + "IPS_2@PS expand", Tree + "PS@2 expand");
            host.Run(lines);
            return host;
        }

        [Fact]
        public void TheFeesNodesListAllFeeTypes_EachKindNodeOnlyItsKind() {
            // AF_2@AT lists all six fee types with their milestone in gcProcess1.
            var host = Open(Tree + "AF_2@AT select");
            string shown = host.Run("show");
            Assert.Contains("uccTypes_gridFeeTypes: 6 rows", shown);
            Assert.Contains("[4] gcKey=4 | gcFeeCode=ADEP | gcDescription=Additional deposit | gcProcess1=ISSUED", shown);

            // The regular node lists 3 rows and excludes the deposit type DEP.
            host.Run(Tree + "REGULAR_2@APPLICATIONTYPE select");
            shown = host.Run("show");
            Assert.Contains("uccTypes: ~/UseRegularFeeTypeGrid.ascx", shown);
            Assert.Contains("uccTypes_gridFeeTypes: 3 rows", shown);
            Assert.DoesNotContain("gcFeeCode=DEP", shown);

            // The "*2" regular node lists only PLAN, the fee type at APPLIED, and loads the
            // milestone variant of the grid control.
            host.Run(Tree + "REGULAR_2*2@PROCESSSTATE select");
            shown = host.Run("show");
            Assert.Contains("uccTypes: ~/UseRegularFeeTypeGridMileStone.ascx", shown);
            Assert.Contains("uccTypes_gridFeeTypes: 1 rows\n    [6] gcKey=6 | gcFeeCode=PLAN", shown);

            // The milestone fees node lists its single fee type through the generic
            // UseFeeTypesGrid control.
            host.Run(Tree + "PF_2*2@AT select");
            Assert.Contains("uccTypes: ~/UseFeeTypesGrid.ascx\n  uccTypes_gridFeeTypes: 1 rows", host.Run("show"));
        }

        [Fact]
        public void ExpandingTheFeesNodeListsTheFeeGroups() {
            var host = Open(Tree + "AF_2@AT expand");
            // Expanding lists the groups as children. GRP1 carries "(+)" because it holds a fee
            // type, while GRP2 has none.
            Assert.Contains("AF_2@AT \"Fees\"\n            GRP1@FS2 \"GRP1 - Permit fees\" (+)\n            GRP2@FS2 \"GRP2 - Spare\"", host.Run("show"));
        }

        [Theory]
        [InlineData("REGULAR_2@APPLICATIONTYPE", "OnAddRegularFeeType", "~/UseFeeStandard.aspx", "11", "COPY")]
        [InlineData("INITIALDEPOSIT_2*2@PROCESSSTATE", "OnAddInitialFeeType", "~/UseFeeInitialDeposit.aspx", "8", "DEP2")]
        [InlineData("ADDITIONALDEPOSIT_2@APPLICATIONTYPE", "OnAddAdditionalFeeType", "~/UseFeeAdditionalDeposit.aspx", "9", "ADEP2")]
        [InlineData("ATCOST_2*2@PROCESSSTATE", "OnAddAtCostFeeType", "~/UseFeeAtCost.aspx", "10", "HOUR2")]
        public void AFeeTypeOfEachKindIsAddedThroughItsModal(string node, string add, string view, string library, string code) {
            var host = Open(Tree + node + " select");
            Assert.Contains("view: " + view, host.Run("click " + add));
            host.Run("click ebFeeCode", "row gFeeLibrary select " + library, "click OnSaveFeeType");
            // Fee types added on the PROCESSSTATE nodes take milestone APPLIED, while those added
            // on application-type nodes have none.
            string milestone = node.EndsWith("PROCESSSTATE") ? "APPLIED" : "";
            Assert.Contains("[8] gcKey=8 | gcFeeCode=" + code + " | gcDescription=", host.Run("show"));
            // The trailing newline makes gcProcess1 the last column, so an empty milestone is
            // matched exactly.
            Assert.Contains("gcProcess1=" + milestone + "\n", host.Run("show"));
        }

        [Theory]
        [InlineData("REGULAR_2@APPLICATIONTYPE", "7", "~/UseFeeStandard.aspx", "3", "PLAN")]
        [InlineData("INITIALDEPOSIT_2@APPLICATIONTYPE", "3", "~/UseFeeInitialDeposit.aspx", "8", "DEP2")]
        [InlineData("ADDITIONALDEPOSIT_2@APPLICATIONTYPE", "4", "~/UseFeeAdditionalDeposit.aspx", "9", "ADEP2")]
        [InlineData("ATCOST_2@APPLICATIONTYPE", "5", "~/UseFeeAtCost.aspx", "10", "HOUR2")]
        public void AFeeTypeOfEachKindIsOpenedEditedAndSaved(string node, string row, string view, string library, string code) {
            var host = Open(Tree + node + " select");
            Assert.Contains("view: " + view, host.Run("row gridFeeTypes select " + row));
            // Code and description are cleared before the library lookup, so the values checked
            // afterwards come from the picked library row.
            host.Run("set ebFeeCode \"\"", "set ebFeeDescription \"\"", "click ebFeeCode", "row gFeeLibrary select " + library, "click OnSaveFeeType");
            // The row keeps its key and shows the library row's code.
            Assert.Contains("[" + row + "] gcKey=" + row + " | gcFeeCode=" + code, host.Run("show"));
        }

        [Fact]
        public void EditingRenamesTheFeeTypesAccessGroup() {
            // Edits fee type 7 with library row 11 before deleting it.
            var host = Open(Tree + "REGULAR_2@APPLICATIONTYPE select", "row gridFeeTypes select 7", "set ebFeeCode \"\"",
                "set ebFeeDescription \"\"", "click ebFeeCode", "row gFeeLibrary select 11", "click OnSaveFeeType");
            // The delete reports plain success, unlike deleting PERMIT in the test below, so the
            // access group was still found after the edit.
            Assert.Equal("Result: Success\n", host.Run("row gridFeeTypes delete 7"));
        }

        [Theory]
        [InlineData("DEP", "Deposit", "Validation ebFeeCode: The fee library type does not belong to this kind of fee type.")]
        [InlineData("PERMIT", "\"Permit fee\"", "Fee Type Permit fee already exists.")]
        public void TheFormRefusesALibraryTypeOfAnotherClass_AndADuplicate(string code, string description, string message) {
            var host = Open(Tree + "REGULAR_2@APPLICATIONTYPE select", "click OnAddRegularFeeType", "set ebFeeCode " + code,
                "set ebFeeDescription " + description);
            string saved = host.Run("click OnSaveFeeType");
            Assert.Contains(message, saved);
            // After either refusal the standard fee form stays open.
            Assert.Contains("view: ~/UseFeeStandard.aspx", host.Run("show"));
        }

        [Fact]
        public void AFeeTypeNoOneUsesIsDeletedWithItsAccessGroup() {
            var host = Open(Tree + "REGULAR_2@APPLICATIONTYPE select");
            // Fee type 7 is used by nothing, so it is deleted together with its access group.
            Assert.Equal("Result: Success\n", host.Run("row gridFeeTypes delete 7"));
            Assert.DoesNotContain("[7]", host.Run("show"));
            // PERMIT is deleted even though it has no access group; the message reports that.
            Assert.Contains("PERMIT - Permit fee was deleted; no access group was found for it.", host.Run("row gridFeeTypes delete 2"));
            // One row is left, PLAN (6), which is in use and cannot be deleted.
            Assert.Contains("uccTypes_gridFeeTypes: 1 rows", host.Run("show"));
        }

        [Theory]
        [InlineData("REGULAR_2@APPLICATIONTYPE", "6", "fees")]
        [InlineData("ADDITIONALDEPOSIT_2@APPLICATIONTYPE", "4", "milestone fee status checks")]
        [InlineData("INITIALDEPOSIT_2@APPLICATIONTYPE", "3", "inspection types")]
        public void AFeeTypeInUseIsNotDeleted(string node, string row, string users) {
            var host = Open(Tree + node + " select");
            Assert.Contains("The fee type cannot be deleted: " + users + " use it.", host.Run("row gridFeeTypes delete " + row));
            Assert.Contains("[" + row + "] gcKey=" + row, host.Run("show"));
        }

        [Fact]
        public void TheFormulaLookupsAndTheValueAndQuantitySwapsFillTheFeeType() {
            // Setting a dropdown and then clicking it swaps in the matching control, for example
            // ebValueCalcID for ValCalculationID. Swapped controls are shown with the
            // uccValueSwap_ or uccQtySwap_ prefix.
            var host = Open(Tree + "REGULAR_2@APPLICATIONTYPE select", "click OnAddRegularFeeType", "click ebFeeCode", "row gFeeLibrary select 7",
                "click ebConditionFormula", "row CalcGrid select 2",
                "set ddbFeeValue ValCalculationID", "click ddbFeeValue", "click ebValueCalcID", "row CalcGrid select 4",
                "set ddbFeeQty QtyCalculationID", "click ddbFeeQty", "click ebQtyCalcID", "row CalcGrid select 3");
            string shown = host.Run("show");
            Assert.Contains("ebConditionFormula = Large building", shown);
            Assert.Contains("uccValueSwap_ebValueCalcID = Valuation rate", shown);
            Assert.Contains("uccQtySwap_ebQtyCalcID = Square feet", shown);
            // Switches quantity to a fixed decimal of 12 before saving, so the stored fee mixes a
            // calculated value with a fixed quantity.
            host.Run("set ddbFeeQty QtyDecimalValue", "click ddbFeeQty", "set ebQuantity 12", "click OnSaveFeeType");
            host.Run("row gridFeeTypes select 8");
            // After reopening fee type 8, the swaps are set again before the stored calculation
            // and quantity are checked.
            host.Run("set ddbFeeValue ValCalculationID", "click ddbFeeValue", "set ddbFeeQty QtyDecimalValue", "click ddbFeeQty");
            shown = host.Run("show");
            Assert.Contains("ebConditionFormula = Large building", shown);
            Assert.Contains("uccValueSwap_ebValueCalcID = Valuation rate", shown);
            Assert.Contains("uccQtySwap_ebQuantity = 12", shown);
        }

        [Fact]
        public void TheMilestoneFeeGroupAndInitialDepositLookupsFillTheFeeType() {
            // GRP3 is created first so the ebFeeGroup lookup can offer it. The three milestone
            // boxes each use the same gProcessStates popup.
            var host = Open(Tree + "treeNodeFeeSchedules select", "click OnAddFeeGroup", "set ebFeeGroup GRP3", "set ebDescription Deposits", "click OnSaveFeeGroup",
                Tree + "INITIALDEPOSIT_2@APPLICATIONTYPE select", "click OnAddInitialFeeType", "click ebFeeCode", "row gFeeLibrary select 8",
                "click ebProcessState", "row gProcessStates select ISSUED", "click edAdditionalMilestone", "row gProcessStates select APPLIED",
                "click ebPayFeeMilestone", "row gProcessStates select ISSUED", "click ebFeeGroup");
            Assert.Contains("[GRP3] gcField=GRP3 | gcDescription=Deposits", host.Run("show"));
            string shown = host.Run("row gSearchResults select GRP3", "show");
            Assert.Contains("ebProcessState = ISSUED\n", shown);
            Assert.Contains("ebFeeGroup = GRP3\n  edAdditionalMilestone = APPLIED\n  ebPayFeeMilestone = ISSUED\n", shown);
            // The additional deposit points at the initial deposit saved just before it, key 8,
            // through the ebInitialDeposit lookup.
            host.Run("click OnSaveFeeType", Tree + "ADDITIONALDEPOSIT_2@APPLICATIONTYPE select", "click OnAddAdditionalFeeType", "click ebFeeCode",
                "row gFeeLibrary select 9", "click ebInitialDeposit", "row gFeeTypes select 8");
            Assert.Contains("ebInitialDeposit = Second deposit", host.Run("show"));
            host.Run("click OnSaveFeeType", Tree + "AF_2@AT select");
            // The saved initial deposit lists with the ISSUED milestone chosen in its lookup.
            Assert.Contains("[8] gcKey=8 | gcFeeCode=DEP2 | gcDescription=Second deposit | gcProcess1=ISSUED", host.Run("show"));
            host.Run(Tree + "treeNodeFeeSchedules expand", Tree + "GRP3@FS select");
            // GRP3 now holds a fee type, so it cannot be opened for update.
            Assert.Contains("The selected fee group has fee(s)", host.Run("click OnUpdateFeeGroup"));
            host.Run(Tree + "ADDITIONALDEPOSIT_2@APPLICATIONTYPE select", "row gridFeeTypes select 9");
            // Reopening additional deposit 9 shows the link to the initial deposit as it was
            // stored.
            Assert.Contains("ebInitialDeposit = Second deposit", host.Run("show"));
        }

        [Fact]
        public void TheMinimumBalanceFormulaOfAnInitialDeposit() {
            // The minimum balance uses the same set-then-click swap as value and quantity, then
            // CalcGrid row 5.
            var host = Open(Tree + "INITIALDEPOSIT_2@APPLICATIONTYPE select", "click OnAddInitialFeeType", "click ebFeeCode", "row gFeeLibrary select 8",
                "set ddMinBalance QtyCalculationID", "click ddMinBalance", "click ebMinBalanceCalcID", "row CalcGrid select 5", "click OnSaveFeeType");
            // After reopening, the swap is set again before the stored formula is checked.
            host.Run("row gridFeeTypes select 8", "set ddMinBalance QtyCalculationID", "click ddMinBalance");
            Assert.Contains("uccMinBal_ebMinBalanceCalcID = Half valuation", host.Run("show"));
        }

        [Fact]
        public void AnAtCostFeeSwapsInItsReviewGrid_AndLinksReviewTypes() {
            // Choosing Review in ddbTestUsedFor and then clicking it swaps the review grid into
            // uccSwapInspectionReview. The review type is added from gAllCheckTypes through
            // OnFeeReviewTypePopup.
            var host = Open(Tree + "ATCOST_2@APPLICATIONTYPE select", "click OnAddAtCostFeeType", "set ddbTestUsedFor Review",
                "click ebFeeCode", "row gFeeLibrary select 10", "source gridFeeTypeReview", "click OnFeeReviewTypePopup",
                "row gAllCheckTypes select 2", "click OnSelect",
                "set ddbFeeValue ValCalculationID", "set ddbFeeQty QtyDecimalValue", "click ddbTestUsedFor", "click ebReviewValueCalcID",
                "row CalcGrid select 7");
            string shown = host.Run("show");
            Assert.Contains("uccSwapInspectionReview: ~/UseFeeAtCostReviewGrid.ascx", shown);
            Assert.Contains("uccSwapInspectionReview_gridFeeTypeReview: 1 rows", shown);
            Assert.Contains("uccValueSwap_ebReviewValueCalcID = Reviewer rate", shown);
            Assert.Contains("uccQtySwap: ~/UseFeeAtCostQtyDecimal.ascx", shown);
            host.Run("click OnSaveFeeType", "row gridFeeTypes select 8");
            // Reopening fee type 8 shows review type 2, PLN, linked to it.
            Assert.Contains("[2] gcKey=2 | gcCode=PLN | gcDescription=Plan review", host.Run("show"));
        }

        [Fact]
        public void AnInspectionTypeIsLinkedToAnAtCostFeeTypeOnce() {
            // HOUR (5) already has one inspection type linked. This adds FIN (row 3) to it.
            var host = Open(Tree + "ATCOST_2@APPLICATIONTYPE select", "row gridFeeTypes select 5",
                "row gridFeeTypeInspection add", "row gAllCheckTypes select 3", "click OnSelect");
            // Adding inspection type 2 again is refused as a duplicate within this fee type.
            Assert.Contains("Inspection Type already exists within this Fee Type.",
                host.Run("row gridFeeTypeInspection add", "row gAllCheckTypes select 2", "click OnSelect"));
            host.Run("click OnSaveFeeType", "row gridFeeTypes select 5");
            string shown = host.Run("show");
            // After saving, the grid has the existing link plus FIN, 2 rows.
            Assert.Contains("uccSwapInspectionReview_gridFeeTypeInspection: 2 rows", shown);
            Assert.Contains("[3] gcKey=3 | gcCode=FIN | gcDescription=Final", shown);
        }

        [Fact]
        public void AFeeTypeIsAddedFromTheMilestonesFeesGrid() {
            var host = Open(Tree + "PF_2*2@AT select");
            // Adding from a milestone's fees grid prefills milestone APPLIED and locks the box.
            Assert.Contains("view: ~/UseFeeStandard.aspx", host.Run("click OnAddFeeType"));
            Assert.Contains("ebProcessState = APPLIED [disabled]", host.Run("show"));
            host.Run("click ebFeeCode", "row gFeeLibrary select 7", "click OnSaveFeeType");
            Assert.Contains("[8] gcKey=8 | gcFeeCode=REC | gcDescription=Records fee | gcProcess1=APPLIED", host.Run("show"));
        }
    }

    /// <summary>Process Manager fee groups under treeNodeFeeSchedules: GRP1 has fee type PERMIT, GRP2 has none.</summary>
    public class FeeGroupTests {
        private const string Tree = "node trProcessManagerTree ";

        /// <summary>
        /// Only the fee-schedule node is expanded, which lists the stored groups.
        /// </summary>
        private static HostSession Open() {
            var host = new HostSession("fees.tsv");
            host.Run("start Welririx.CDR.Use.UseProcessManagerApplet", Tree + "treeNodeFeeSchedules expand");
            return host;
        }

        [Fact]
        public void ExpandingListsTheStoredGroups_AndAGroupIsCreatedOnceByCode() {
            var host = Open();
            string shown = host.Run("show");
            // The menus differ: GRP1, which holds a fee type, offers Create Fee Type, while the
            // empty GRP2 offers Rename Fee Group.
            Assert.Contains("GRP1@FS \"GRP1 - Permit fees\" (+) menu: Create Fee Group -> OnAddFeeGroup, Open Fee Group -> OnUpdateFeeGroup, Delete Fee Group -> OnDeleteFeeGroup, Create Fee Type", shown);
            Assert.Contains("GRP2@FS \"GRP2 - Spare\" menu: Create Fee Group -> OnAddFeeGroup, Open Fee Group -> OnUpdateFeeGroup, Delete Fee Group -> OnDeleteFeeGroup, Rename Fee Group", shown);
            Assert.Contains("view: ~/UseFeeGroup.aspx", host.Run(Tree + "treeNodeFeeSchedules select", "click OnAddFeeGroup"));
            host.Run("set ebFeeGroup GRP3", "set ebDescription \"New group\"", "click OnSaveFeeGroup");
            Assert.Contains("GRP3@FS \"GRP3 - New group\"", host.Run("show"));
            // Group codes are unique, so saving GRP1 again is refused.
            host.Run("click OnAddFeeGroup", "set ebFeeGroup GRP1");
            Assert.Contains("Fee Group GRP1 already exists.", host.Run("click OnSaveFeeGroup"));
        }

        [Fact]
        public void AGroupWithoutFeeTypesIsOpenedAndRenamed_OneWithFeeTypesIsNot() {
            var host = Open();
            host.Run(Tree + "GRP2@FS select", "click OnUpdateFeeGroup");
            // An opened group's code is disabled, so only its description can change.
            Assert.Contains("ebFeeGroup = GRP2 [disabled]", host.Run("show"));
            host.Run("set ebDescription Renamed", "click OnSaveFeeGroup");
            Assert.Contains("GRP2@FS \"GRP2 - Renamed\"", host.Run("show"));
            Assert.Contains("The selected fee group has fee(s)", host.Run(Tree + "GRP1@FS select", "click OnUpdateFeeGroup"));
        }

        [Fact]
        public void AGroupWithoutFeeTypesIsDeleted_OneWithFeeTypesIsNot() {
            var host = Open();
            // A group that still holds fee types is not deleted.
            Assert.Contains("Remove the children nodes before deleting this fee group.", host.Run(Tree + "GRP1@FS select", "click OnDeleteFeeGroup"));
            host.Run(Tree + "GRP2@FS select", "click OnDeleteFeeGroup");
            string shown = host.Run("show");
            Assert.DoesNotContain("GRP2@FS", shown);
            Assert.Contains("GRP1@FS", shown);
        }
    }
}
