/*
 * Tests the Process Manager's milestone dialog and its status-check dialog over milestones.tsv.
 * Open expands the tree to BLD's milestones and APPLIED's child nodes; NewCheck then starts a new
 * status check on APPLIED with a given check type, which swaps in that type's row grid. Tests add,
 * change and delete milestones, checks and check rows, and confirm that a refused entry leaves the
 * dialog open and stores nothing. Many re-select a node or grid row after saving, so the
 * assertions see what the store kept rather than what the form still holds.
 */
using Xunit;

namespace Welririx.CDR.Use.Tests {

    /// <summary>Milestones of an application type and their status checks, on milestones.tsv:
    /// BLD (key 2) with APPLIED (2, initial), REVIEW (3, default next ISSUED, a review check), ISSUED (4,
    /// completed, FIN inspections added on); ELE (3) with APPLIED (5).</summary>
    public class MilestoneTests {
        private const string Tree = "node trProcessManagerTree ";

        /// <summary>A sitting with the Process Manager open and BLD's milestones (and APPLIED's nodes) shown.</summary>
        private static HostSession Open() {
            var host = new HostSession("milestones.tsv");
            // Expands all the way to PS@2, APPLIED, so its child nodes such as PSSTACHK_2 can be
            // selected.
            host.Run("start Welririx.CDR.Use.UseProcessManagerApplet", Tree + "treeNodeApplicationTypes expand", Tree + "2@AT expand",
                     Tree + "TYPE_2@AT expand", Tree + "IPS_2@PS expand", Tree + "PS@2 expand");
            return host;
        }

        /// <summary>The status-check dialog of a new check on APPLIED, showing the check type's grid.</summary>
        private static HostSession NewCheck(string checkType) {
            HostSession host = Open();
            // The drop-down is set and then clicked so that the change is handled and the chosen
            // check type's grid is swapped in.
            host.Run(Tree + "PSSTACHK_2 select", "click OnUseStatusCheckAdd", "set ddbStatusChecks " + checkType, "click ddbStatusChecks");
            return host;
        }

        [Fact]
        public void CreateAMilestone_TheTreeShowsItAndTheStoreHoldsIt() {
            HostSession host = Open();
            // Creates a milestone from the milestone list node; it becomes PS@6, the next key
            // after ELE's APPLIED, 5.
            host.Run(Tree + "IPS_2@PS select", "click OnCreateProcessState", "set ebProcessState INSPECT", "set ebDescription Inspections",
                     "set ebApplicationStatus HOLD");
            Assert.Contains("view: ~/UseProcessManagerTree.aspx", host.Run("click OnProcessStateSave"));
            Assert.Contains("PS@6 \"INSPECT\"", host.Run("show"));
            // Reopening PS@6 for editing reads its description and application status back from
            // the store.
            host.Run(Tree + "PS@6 select", "click OnEditProcessState");
            string form = host.Run("show");
            Assert.Contains("ebDescription = Inspections", form);
            Assert.Contains("ebApplicationStatus = HOLD", form);
        }

        [Fact]
        public void OpenEditAndSaveAMilestone() {
            HostSession host = Open();
            host.Run(Tree + "PS@3 select", "click OnEditProcessState");
            Assert.Contains("ebDefaultNextState = ISSUED", host.Run("show"));
            // Clears the default next milestone; the trailing newline checked after reopening
            // requires it to be stored as exactly empty.
            host.Run("set ebDescription Plan review", "set ebDefaultNextState \"\"", "click OnProcessStateSave");
            host.Run(Tree + "PS@3 select", "click OnEditProcessState");
            string form = host.Run("show");
            Assert.Contains("ebDescription = Plan review", form);
            Assert.Contains("ebDefaultNextState = \n", form);
        }

        [Fact]
        public void DeleteAMilestone_ItsNodeGoes() {
            HostSession host = Open();
            // ELE's tree must be expanded to reach its APPLIED, PS@5. Expanding IPS_3@PS again
            // reloads the list, and the deleted node is still gone.
            host.Run(Tree + "TYPE_3@AT expand", Tree + "IPS_3@PS expand", Tree + "PS@5 select", "click OnDeleteProcessState");
            Assert.DoesNotContain("PS@5", host.Run("show"));
            host.Run(Tree + "IPS_3@PS expand");
            Assert.DoesNotContain("PS@5", host.Run("show"));
        }

        [Fact]
        public void FillTheFormThroughTheStatusFormulaAndMilestonePickers() {
            HostSession host = Open();
            // Each "source" names the field the next popup writes into, so status HOLD, CalcGrid
            // formula 3 and milestone ISSUED fill three different boxes.
            host.Run(Tree + "IPS_2@PS select", "click OnCreateProcessState", "set ebProcessState INSPECT",
                     "source ebApplicationStatus", "click OnRuleStatusSearch", "row gStatusCodes select HOLD",
                     "source ebNextStateFormula", "click OnNextStateFormulaPopup", "row CalcGrid select 3",
                     "source ebDefaultNextState", "click OnProcessDefultMileStone", "row gProcessStates select ISSUED");
            string form = host.Run("show");
            Assert.Contains("ebApplicationStatus = HOLD", form);
            Assert.Contains("ebNextStateFormula = Skip review when small", form);
            Assert.Contains("ebDefaultNextState = ISSUED", form);
            // After saving, reopening PS@6 shows that the formula and the default milestone picked
            // through the popups were stored.
            host.Run("click OnProcessStateSave", Tree + "PS@6 select", "click OnEditProcessState");
            form = host.Run("show");
            Assert.Contains("ebNextStateFormula = Skip review when small", form);
            Assert.Contains("ebDefaultNextState = ISSUED", form);
        }

        [Fact]
        public void CancelTheMilestoneDialog_ClosesTheProcessManager() {
            HostSession host = Open();
            host.Run(Tree + "IPS_2@PS select", "click OnCreateProcessState", "set ebProcessState INSPECT");
            // Cancelling the milestone dialog closes the whole Process Manager. Restarting it
            // shows that INSPECT was never stored.
            Assert.Contains("view: (none)", host.Run("click OnProcessStateCancel"));
            host.Run("start Welririx.CDR.Use.UseProcessManagerApplet", Tree + "treeNodeApplicationTypes expand", Tree + "2@AT expand",
                     Tree + "TYPE_2@AT expand", Tree + "IPS_2@PS expand");
            Assert.DoesNotContain("\"INSPECT\"", host.Run("show"));
        }

        [Theory]
        [InlineData("set cbInitialProcessState true", "Application Type already has an Initial Process State")]
        [InlineData("set cbCompletedProcessState true", "Application Type already has a Completed Process State")]
        [InlineData("set ebProcessState REVIEW", "Process State REVIEW already exists.")]
        [InlineData("set ebApplicationStatus NOPE", "Validation ebApplicationStatus: Invalid Status Code")]
        public void ARefusedMilestoneKeepsTheDialogOpen(string entry, string message) {
            HostSession host = Open();
            // The milestone is named FINAL before each refused entry is applied, so only that
            // entry causes the refusal.
            host.Run(Tree + "IPS_2@PS select", "click OnCreateProcessState", "set ebProcessState FINAL", entry);
            Assert.Contains(message, host.Run("click OnProcessStateSave"));
            string form = host.Run("show");
            Assert.Contains("view: ~/UseProcessManagerProcessState.aspx", form);
            // Besides showing the message, the refused dialog stays open with an empty default
            // next milestone.
            Assert.Contains("ebDefaultNextState = \n", form);
        }

        [Fact]
        public void AMilestoneCodeOfAnotherApplicationTypeIsAccepted() {
            HostSession host = Open();
            // REVIEW is already a BLD milestone but is accepted under ELE, so milestone codes only
            // need to be unique within an application type.
            host.Run(Tree + "TYPE_3@AT expand", Tree + "IPS_3@PS expand", Tree + "IPS_3@PS select", "click OnCreateProcessState",
                     "set ebProcessState REVIEW");
            Assert.Contains("view: ~/UseProcessManagerTree.aspx", host.Run("click OnProcessStateSave"));
            Assert.Contains("PS@6 \"REVIEW\"", host.Run("show"));
        }

        [Theory]
        [InlineData("PS@4", "Milestone is being used as a default milestone.")]
        [InlineData("PS@3", "Unable to delete the process state becuase the process state is in use by other records.")]
        public void AMilestoneInUseIsNotDeleted(string node, string message) {
            HostSession host = Open();
            // ISSUED (PS@4) is REVIEW's default next milestone, and REVIEW (PS@3) has a status
            // check; both deletions are refused with the messages given.
            Assert.Contains(message, host.Run(Tree + node + " select", "click OnDeleteProcessState"));
            // The node is still listed with its quoted label after the refusal.
            Assert.Contains(node + " \"", host.Run("show"));
        }

        [Fact]
        public void SelectingStatusChecksListsTheMilestonesChecks() {
            HostSession host = Open();
            // REVIEW must be expanded before its status-check node is selected; the tab then lists
            // its Review check, key 2.
            host.Run(Tree + "PS@3 expand", Tree + "PSSTACHK_3 select");
            string shown = host.Run("show");
            Assert.Contains("uccTypes: ~/UseProcessManagerTabStatusCheck.ascx", shown);
            Assert.Contains("[2] gcKey=2 | gcCheckType=Review", shown);
        }

        [Fact]
        public void AddAStatusCheck_WithoutTheCodeEnforcementLicenceThereIsNoConditionEntry() {
            HostSession host = Open();
            host.Run(Tree + "PSSTACHK_2 select", "click OnUseStatusCheckAdd");
            string dialog = host.Run("show");
            // The drop-down offers ConditionApproval, while the trailing comma in the negative
            // check makes sure a plain Condition item is absent.
            Assert.Contains("Condition Approval=ConditionApproval", dialog);
            Assert.DoesNotContain("Condition=Condition,", dialog);
            // A ConditionUnapproved check with an HOA row is saved as the new check, key 3, and
            // reselecting it shows the row.
            host.Run("set ddbStatusChecks ConditionUnapproved", "click ddbStatusChecks", "row gCheckTypeCond add gcConditionType=HOA",
                     "click OnProcessStateStatusCheckSave");
            Assert.Contains("[3] gcKey=3 | gcCheckType=ConditionUnapproved", host.Run("show"));
            host.Run("row gUseStatusChecks select 3");
            Assert.Contains("gcConditionType=HOA", host.Run("show"));
        }

        [Fact]
        public void ChangeAStatusCheckAndItsRow() {
            HostSession host = Open();
            // Changes row 2 of the saved review check, saves, and reselects the check to read it
            // back.
            host.Run(Tree + "PS@3 expand", Tree + "PSSTACHK_3 select", "row gUseStatusChecks select 2",
                     "row gCheckTypeReview update 2 gcReviewResult=REDO", "click OnProcessStateStatusCheckSave", "row gUseStatusChecks select 2");
            Assert.Contains("[2] gcReviewTypeKey=2 | gcKey=2 | gcReviewType=PLAN | gcReviewResult=REDO", host.Run("show"));
        }

        [Fact]
        public void DeleteAStatusCheck() {
            HostSession host = Open();
            // Deleting a check from the list takes effect at once; reselecting the node still
            // shows 0 checks.
            host.Run(Tree + "PS@3 expand", Tree + "PSSTACHK_3 select", "row gUseStatusChecks delete 2");
            Assert.Contains("gUseStatusChecks: 0 rows", host.Run("show"));
            host.Run(Tree + "PSSTACHK_3 select");
            Assert.Contains("gUseStatusChecks: 0 rows", host.Run("show"));
        }

        [Theory]
        [InlineData("ConditionApproval", "UseProcessManagerStatusCheckConditionApproval.ascx")]
        [InlineData("Fee", "UseProcessManagerStatusCheckFee.ascx")]
        [InlineData("License", "UseProcessManagerStatusCheckContractorLicense.ascx")]
        [InlineData("Formula", "UseProcessManagerStatusCheckFormula.ascx")]
        [InlineData("Rule", "UseProcessManagerCheckTypeGridEmpty.ascx")]
        public void TheCheckTypeSwapsTheCheckTypeView(string checkType, string view) {
            // Each check type swaps a view of its own into uccCheckTypeGridSwap, while Rule gets
            // the empty grid view.
            Assert.Contains("uccCheckTypeGridSwap: ~/" + view, NewCheck(checkType).Run("show"));
        }

        [Theory]
        [InlineData("ConditionApproval", "gCheckTypeCond!gcConditionType", "click OnUseProcessStateCheckTypesPopup", "row gAllCheckTypes select 3",
                    "row gCheckTypeCond add gcApproval=APPR", "gcConditionType=HOA | gcConditionDescription=HOA approval | gcApproval=APPR")]
        [InlineData("ConditionUnapproved", "gCheckTypeCond!gcConditionType", "click OnUseProcessStateCheckTypesPopup", "row gAllCheckTypes select 2",
                    "row gCheckTypeCond add", "gcConditionTypeKey=2 | gcKey=2 | gcConditionType=SETBACK")]
        [InlineData("Fee", "gCheckTypeFee!gcFeeCode", "click OnFeeTypePopup", "row gFeeTypes select 3",
                    "row gCheckTypeFee add gcFeeStatus=Paid", "gcFeeTypeKey=3 | gcFeeCode=PLANCHK | gcFeeType=Plan check fee | gcFeeStatus=Paid")]
        [InlineData("Inspection", "gCheckTypeInspection!gcInspectionType", "click OnUseProcessStateCheckTypesPopup", "row gAllCheckTypes select 2",
                    "click OnSelect", "gcInspectionTypeKey=2 | gcKey=2 | gcInspectionType=FRM | gcInspectionResult=PASS")]
        [InlineData("Review", "gCheckTypeReview!gcReviewType", "click OnUseProcessStateCheckTypesPopup", "row gAllCheckTypes select 2",
                    "click OnSelect", "gcReviewTypeKey=2 | gcKey=3 | gcReviewType=PLAN | gcReviewResult=OK")]
        [InlineData("ApplicationCase", "gOpenCheckTypeStatus!gcStatus", "click OnCaseStatusCodePopup", "row gSearchResults select CITED",
                    "row gOpenCheckTypeStatus add", "gcKey=2 | gcStatus=CITED")]
        public void AddARowThroughItsLookup_SavedWithTheCheck(string checkType, string cell, string lookup, string pick, string post, string row) {
            HostSession host = NewCheck(checkType);
            // Commands run in the order the cell is sourced, the lookup opens, the pick is made
            // and the pick is posted. For Inspection and Review the post is OnSelect, and the add
            // just below supplies the result.
            host.Run("source " + cell, lookup, pick, post);
            if (checkType == "Inspection") host.Run("row gCheckTypeInspection add gcInspectionResult=PASS");
            if (checkType == "Review") host.Run("row gCheckTypeReview add gcReviewResult=OK");
            // The new check becomes key 3 and is reselected so the row is read back from the
            // store.
            host.Run("click OnProcessStateStatusCheckSave", "row gUseStatusChecks select 3");
            Assert.Contains(row, host.Run("show"));
        }

        [Fact]
        public void AddSeveralOpenCaseRowsAtOnce_EachKeepsItsStatus() {
            HostSession host = NewCheck("ApplicationCase");
            // " ; " separates rows within one add command, and each row is saved with its own key
            // and status.
            host.Run("row gOpenCheckTypeStatus add gcStatus=OPEN ; gcStatus=CITED", "click OnProcessStateStatusCheckSave", "row gUseStatusChecks select 3");
            string shown = host.Run("show");
            Assert.Contains("gcKey=2 | gcStatus=OPEN", shown);
            Assert.Contains("gcKey=3 | gcStatus=CITED", shown);
        }

        [Fact]
        public void ChangeARowOfAnUnsavedCheck() {
            HostSession host = NewCheck("Inspection");
            // The row of the still-unsaved check is updated as 1 before any save, and the saved
            // row shows the changed result.
            host.Run("row gCheckTypeInspection add gcInspectionType=FRM", "row gCheckTypeInspection update 1 gcInspectionResult=FAIL",
                     "click OnProcessStateStatusCheckSave", "row gUseStatusChecks select 3");
            Assert.Contains("gcInspectionType=FRM | gcInspectionResult=FAIL", host.Run("show"));
        }

        [Theory]
        [InlineData("ConditionApproval", "row gCheckTypeCond add gcConditionType=NOPE", "gCheckTypeCond!gcConditionType: Invalid value for Condition Type")]
        [InlineData("ConditionApproval", "row gCheckTypeCond add gcConditionType=HOA gcApproval=NOPE", "gCheckTypeCond!gcApproval: Invalid value for Approval Code")]
        [InlineData("ConditionUnapproved", "row gCheckTypeCond add gcConditionType=HOA", "gCheckTypeCond!gcConditionType: Found existing Condition Type check")]
        [InlineData("Inspection", "row gCheckTypeInspection add gcInspectionType=FRM gcInspectionResult=NOPE", "gCheckTypeInspection!gcInspectionResult: Invalid value for Inspection Result")]
        [InlineData("Fee", "row gCheckTypeFee add gcFeeCode=PERMIT \"gcFeeType=Permit fee\" gcFeeStatus=None", "gCheckTypeFee!gcFeeStatus: Fee Status cannot be None")]
        [InlineData("ApplicationCase", "row gOpenCheckTypeStatus add gcStatus=NOPE", "gOpenCheckTypeStatus!gcStatus: Invalid value for Status Code")]
        public void ARefusedRowIsNotKept(string checkType, string post, string message) {
            HostSession host = NewCheck(checkType);
            // A ConditionUnapproved check only refuses HOA once HOA is already listed, so it is
            // added first.
            if (checkType == "ConditionUnapproved") host.Run("row gCheckTypeCond add gcConditionType=HOA");
            Assert.Contains(message, host.Run(post));
            host.Run("click OnProcessStateStatusCheckSave", "row gUseStatusChecks select 3");
            // After saving, no refused NOPE value appears in the stored check.
            Assert.DoesNotContain("NOPE", host.Run("show"));
        }

        [Fact]
        public void ADuplicateInspectionOrReviewRowIsNotKept() {
            HostSession host = NewCheck("Inspection");
            host.Run("row gCheckTypeInspection add gcInspectionType=FRM gcInspectionResult=PASS");
            // The lowercase pass is refused as a duplicate of PASS, while FAIL in the same command
            // is still added, so the check ends with 2 rows.
            Assert.Contains("gCheckTypeInspection!gcInspectionType: Found existing Inspection Type and Inspection Result check",
                            host.Run("row gCheckTypeInspection add gcInspectionType=FRM gcInspectionResult=pass ; gcInspectionType=FRM gcInspectionResult=FAIL"));
            host.Run("click OnProcessStateStatusCheckSave", "row gUseStatusChecks select 3");
            string shown = host.Run("show");
            Assert.Contains("gCheckTypeInspection: 2 rows", shown);
            Assert.Contains("gcInspectionType=FRM | gcInspectionResult=FAIL", shown);
            // The second half reopens the saved Review check, key 2, which already holds PLAN with
            // OK.
            host = Open();
            host.Run(Tree + "PS@3 expand", Tree + "PSSTACHK_3 select", "row gUseStatusChecks select 2");
            Assert.Contains("gCheckTypeReview!gcReviewType: Found existing Review Type and Review Result check",
                            host.Run("row gCheckTypeReview add gcReviewType=PLAN gcReviewResult=OK"));
            // After the refusal and a close without saving, the check still holds its one row.
            host.Run("click OnStatusCheckClose", "row gUseStatusChecks select 2");
            Assert.Contains("gCheckTypeReview: 1 rows", host.Run("show"));
        }

        [Fact]
        public void DeleteARowOfASavedCheck() {
            HostSession host = Open();
            // Deleting a row of a saved check is stored at once: it stays deleted after closing
            // without saving.
            host.Run(Tree + "PS@3 expand", Tree + "PSSTACHK_3 select", "row gUseStatusChecks select 2", "row gCheckTypeReview delete 2");
            Assert.Contains("gCheckTypeReview: 0 rows", host.Run("show"));
            host.Run("click OnStatusCheckClose", "row gUseStatusChecks select 2");
            Assert.Contains("gCheckTypeReview: 0 rows", host.Run("show"));
        }

        [Theory]
        [InlineData("source ebUseCheckFormula", "click OnNextStateFormulaPopup", "row CalcGrid select 2")]
        [InlineData("set ebUseCheckFormula all fees paid", "click OnFormulaTextChange", "show")]
        public void ChooseACheckFormula_TheCheckBecomesARule(string first, string second, string third) {
            HostSession host = NewCheck("Formula");
            // Whether the formula is picked from CalcGrid row 2 or typed in lowercase and applied
            // with OnFormulaTextChange, the saved check becomes a Rule holding the formula text
            // "All fees paid"; the third command in the typed case is just a show.
            host.Run(first, second, third, "click OnProcessStateStatusCheckSave");
            Assert.Contains("gcCheckType=Rule | gcCheckFormula=All fees paid", host.Run("show"));
        }

        [Fact]
        public void CloseTheStatusCheckDialog_NothingIsAdded() {
            HostSession host = NewCheck("Fee");
            // Closing the Fee dialog returns to the tree, and no check was added to APPLIED.
            Assert.Contains("view: ~/UseProcessManagerTree.aspx", host.Run("click OnStatusCheckClose"));
            Assert.Contains("gUseStatusChecks: 0 rows", host.Run("show"));
        }
    }
}
