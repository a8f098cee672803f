/*
 * Exercises periodic inspection schedules in the Process Manager over licences.tsv. ShowSchedules
 * expands the tree down to application type BLD and selects one of two nodes. SCAT_2@AT shows an
 * add-on grid of all of BLD's schedules with their milestones. SSL_2@3 shows only the schedules
 * attached to milestone ISSUED. Tests open the schedule editor from a grid row or with
 * OnCreateInspectionSchedule, then save or close it and return to the tree view, where the grid
 * shows what was stored.
 */
using Xunit;

namespace Welririx.CDR.Use.Tests {

    /// <summary>The periodic inspection schedules of the Process Manager and their editor.</summary>
    public class InspectionScheduleTests {
        private const string Tree = "node trProcessManagerTree ";

        /// <summary>The Process Manager on licences.tsv with the schedules of BLD (SCAT_) or of its milestone ISSUED (SSL_) shown.</summary>
        private static HostSession ShowSchedules(bool milestone) {
            var host = new HostSession("licences.tsv");
            host.Run("start Welririx.CDR.Use.UseProcessManagerApplet", Tree + "treeNodeApplicationTypes expand", Tree + "2@AT expand",
                Tree + "TYPE_2@AT expand");
            // The milestone path must expand the milestone list IPS_2@PS and then PS@3 before its
            // schedule node SSL_2@3 can be selected.
            if (milestone) host.Run(Tree + "IPS_2@PS expand", Tree + "PS@3 expand", Tree + "SSL_2@3 select");
            else host.Run(Tree + "SCAT_2@AT select");
            return host;
        }

        [Fact]
        public void TheSchedulesOfTheApplicationTypeAndOfAMilestoneAreShown() {
            string shown = ShowSchedules(false).Run("show");
            Assert.Contains("uccTypes: ~/UseInspectionSchedulesGridAddOn.ascx", shown);
            // A schedule with no milestone shows gcProcessState as blank, and the trailing space
            // in the match keeps that blank from matching a filled value.
            Assert.Contains("[2] gcInspectionType=FRM | gcProcessState= ", shown);
            Assert.Contains("[3] gcInspectionType=FIN | gcProcessState=ISSUED", shown);

            shown = ShowSchedules(true).Run("show");
            Assert.Contains("uccTypes: ~/UseInspectionSchedulesGrid.ascx", shown);
            // The milestone's view holds just its own schedule, FIN with key 3, not BLD's FRM
            // schedule.
            Assert.Contains("uccTypes_gridInspectionSchedules: 1 rows", shown);
            Assert.Contains("[3] gcInspectionType=FIN", shown);
        }

        [Fact]
        public void AScheduleCreatedAtAMilestoneIsSavedWithItsRecurrence() {
            HostSession host = ShowSchedules(true);
            host.Run("click OnCreateInspectionSchedule");
            string edit = host.Run("show");
            Assert.Contains("view: ~/UseInspectionScheduleEdit.aspx", edit);
            // Creating from the milestone node fills ebAddOn with ISSUED and disables it.
            Assert.Contains("ebAddOn = ISSUED [disabled]", edit);
            // The time schedule control is keyed 0 while the schedule is unsaved; after saving, it
            // is keyed by the new schedule's key, 4.
            Assert.Contains("uccTimeSchedule: Welririx.Resources.TimeSchedulingApplet (key 0)", edit);
            host.Run("set ebInspectionType FRM", "set cbHold true", "set ebAssignTo Smith");
            Assert.Contains("view: ~/UseProcessManagerTree.aspx", host.Run("click OnSaveInspectionSchedule"));
            // The new schedule gets key 4, the next one after BLD's existing 2 and 3.
            Assert.Contains("[4] gcInspectionType=FRM | gcProcessState=ISSUED", host.Run("show"));

            host.Run("row gridInspectionSchedules select 4");
            edit = host.Run("show");
            // Reopening row 4 shows the hold flag and the assignee read back from the store.
            Assert.Contains("cbHold = True", edit);
            Assert.Contains("ebAssignTo = Smith", edit);
            Assert.Contains("uccTimeSchedule: Welririx.Resources.TimeSchedulingApplet (key 4)", edit);
        }

        [Fact]
        public void AnOpenedScheduleIsChangedAndSaved() {
            HostSession host = ShowSchedules(false);
            host.Run("row gridInspectionSchedules select 2");
            Assert.Contains("ebInspectionType = FRM", host.Run("show"));
            // Changes both the inspection type and the milestone of the existing FRM schedule
            // before saving.
            host.Run("set ebInspectionType FIN", "set ebAddOn APPLIED", "click OnSaveInspectionSchedule");
            Assert.Contains("[2] gcInspectionType=FIN | gcProcessState=APPLIED", host.Run("show"));
        }

        [Fact]
        public void ClosingWithoutSavingKeepsTheStoredSchedule() {
            HostSession host = ShowSchedules(false);
            host.Run("row gridInspectionSchedules select 2", "set ebInspectionType FIN");
            // Closing without saving returns to the tree, and the grid still shows the stored FRM.
            Assert.Contains("view: ~/UseProcessManagerTree.aspx", host.Run("click OnCloseInspectionSchedule"));
            Assert.Contains("[2] gcInspectionType=FRM", host.Run("show"));
        }

        [Fact]
        public void TheMilestoneAndTheConditionFormulaArePicked() {
            HostSession host = ShowSchedules(false);
            host.Run("click OnCreateInspectionSchedule", "set ebInspectionType FRM", "click ebAddOn");
            // The milestone picker lists 2 rows for BLD.
            Assert.Contains("gProcessStates: 2 rows", host.Run("show"));
            // CalcGrid row 2 is the formula whose text, "Has basement", fills ebCondFormula and is
            // saved as the condition.
            host.Run("row gProcessStates select APPLIED", "click ebCondFormula", "row CalcGrid select 2");
            string edit = host.Run("show");
            Assert.Contains("ebAddOn = APPLIED", edit);
            Assert.Contains("ebCondFormula = Has basement", edit);
            host.Run("click OnSaveInspectionSchedule");
            Assert.Contains("[4] gcInspectionType=FRM | gcProcessState=APPLIED | gcCondition=Has basement", host.Run("show"));
        }

        [Fact]
        public void TheInspectionTypePickerListsTheTypesOfTheApplicationType() {
            HostSession host = ShowSchedules(false);
            host.Run("click OnCreateInspectionSchedule", "click ebInspectionType");
            string popup = host.Run("show");
            // The type picker lists BLD's two types only; WIR, which belongs to another
            // application type, is absent.
            Assert.Contains("gAllCheckTypes: 2 rows", popup);
            Assert.DoesNotContain("WIR", popup);
            host.Run("row gAllCheckTypes select 3", "click OnSelect");
            Assert.Contains("ebInspectionType = FIN", host.Run("show"));
            host.Run("click OnSaveInspectionSchedule");
            // Saving with no milestone gives a schedule whose gcProcessState is blank.
            Assert.Contains("[4] gcInspectionType=FIN | gcProcessState= ", host.Run("show"));
        }

        [Theory]
        [InlineData("WIR", "", "Invalid inspection type WIR for application type BLD.")]
        [InlineData("FRM", "NOSUCH", "Invalid milestone NOSUCH for application type BLD.")]
        public void AScheduleWithAnUnknownInspectionTypeOrMilestoneIsRefused(string type, string milestone, string message) {
            HostSession host = ShowSchedules(false);
            // The milestone is quoted so that an empty value is passed as a real argument.
            host.Run("click OnCreateInspectionSchedule", "set ebInspectionType " + type, "set ebAddOn \"" + milestone + "\"");
            Assert.Contains(message, host.Run("click OnSaveInspectionSchedule"));
            // A refused save keeps the editor open, and the message names the bad value and BLD.
            Assert.Contains("view: ~/UseInspectionScheduleEdit.aspx", host.Run("show"));
        }
    }
}
