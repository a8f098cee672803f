/*
 * Drives the filter-group manager applet over filtercodes.tsv with HostSession text commands. It
 * walks trFilterGroupTree by node id and then posts rows to the link grid that the selected node
 * shows. Category nodes look like CAT_AWRoot, group nodes like "GROUP_Remodel work¯AW" and leaf
 * nodes like "CODE_Building work¯WorkTypeAW". Tests cover creating, changing and deleting groups,
 * and adding, refusing and deleting links in each leaf's grid. Some links are picked from popup
 * grids, and a "source" command first names the cell the popup writes into.
 */
using Xunit;

namespace Welririx.CDR.Use.Tests {

    /// <summary>The filter-group manager, on tests/data/filtercodes.tsv.</summary>
    public class FilterGroupManagerTests {
        /// <summary>
        /// Ends in a space so the node id and its action, expand or select, can follow.
        /// </summary>
        private const string Node = "node trFilterGroupTree ";

        /// <summary>Starts the manager and shows the link grid of a group's leaf ("Building work", "¯WorkTypeAW").</summary>
        private static HostSession Leaf(string group, string kind, string leaf) {
            var host = new HostSession("filtercodes.tsv");
            // Expands the category, then the group, then selects the leaf, quoting both ids
            // because group names contain spaces. Leaf("Building work", "AW", "ApplicationType")
            // selects "CODE_Building work¯ApplicationTypeAW".
            host.Run("start Welririx.CDR.Use.UseFilterCodeTypeManagerApplet", Node + "CAT_" + kind + "Root expand",
                Node + "\"GROUP_" + group + "¯" + kind + "\" expand", Node + "\"CODE_" + group + "¯" + leaf + kind + "\" select");
            return host;
        }

        [Fact]
        public void GroupsAndTheirLeavesAreBrowsed_AndALeafShowsItsLinks() {
            // The tree shows both AW groups with their quoted labels, and the leaf's grid shows
            // the linked BLD row under key 2.
            string shown = Leaf("Building work", "AW", "ApplicationType").Run("show");
            Assert.Contains("GROUP_Remodel work¯AW \"Remodel work\"", shown);
            Assert.Contains("CODE_Building work¯WorkTypeAW \"Work Type\"", shown);
            Assert.Contains("[2] gcApplType=BLD", shown);
        }

        [Fact]
        public void AGroupIsCreated_AndADuplicateNameIsRefused() {
            var host = new HostSession("filtercodes.tsv");
            // Creates the group Shops under category WO through the name box and
            // OnCreateGroupSave.
            host.Run("start Welririx.CDR.Use.UseFilterCodeTypeManagerApplet", Node + "CAT_WORoot select", "click OnCreateGroup",
                "set ebGroupName Shops", "click OnCreateGroupSave");
            Assert.Contains("GROUP_Shops¯WO \"Shops\"", host.Run("show"));
            // The same name under a different category, AW, is refused as well, so group names
            // must be unique across categories, not just within one.
            host.Run(Node + "CAT_AWRoot select", "click OnCreateGroup", "set ebGroupName Shops");
            Assert.Contains("Duplicate group name found.", host.Run("click OnCreateGroupSave"));
        }

        [Fact]
        public void AGroupIsModified() {
            var host = new HostSession("filtercodes.tsv");
            // OnModifyGroup reuses the create dialog and its OnCreateGroupSave button; setting
            // cbShowAll adds " (ALL)" to the group's tree label.
            host.Run("start Welririx.CDR.Use.UseFilterCodeTypeManagerApplet", Node + "CAT_AWRoot expand",
                Node + "\"GROUP_Remodel work¯AW\" select", "click OnModifyGroup", "set cbShowAll true", "click OnCreateGroupSave");
            Assert.Contains("\"Remodel work (ALL)\"", host.Run("show"));
        }

        [Fact]
        public void AnUnusedGroupIsDeleted_ALinkedOneIsRefused() {
            var host = new HostSession("filtercodes.tsv");
            host.Run("start Welririx.CDR.Use.UseFilterCodeTypeManagerApplet", Node + "CAT_AWRoot expand",
                Node + "\"GROUP_Building work¯AW\" select", "click OnDeleteGroup");
            // Deleting asks for confirmation. For a group still used by Work-Occupancy Type, the
            // refusal only appears after "answer Yes".
            Assert.Contains("This group is being used by Work-Occupancy Type.", host.Run("answer Yes"));
            // Remodel work has no such use, so it is deleted, while Building work stays in the
            // tree.
            host.Run(Node + "\"GROUP_Remodel work¯AW\" select", "click OnDeleteGroup", "answer Yes");
            string shown = host.Run("show");
            Assert.DoesNotContain("Remodel work", shown);
            Assert.Contains("Building work", shown);
        }

        [Fact]
        public void ApplicationTypesAreLinkedAndUnlinked() {
            var host = Leaf("Building work", "AW", "ApplicationType");
            // XXX is not a known application type, so the link is refused.
            Assert.Contains("Invalid application type.", host.Run("row grApplTypeGroupLink add gcApplType=XXX"));
            host.Run("row grApplTypeGroupLink add gcApplType=ELE");
            // ELE was linked on the line before, so a second ELE link is refused.
            Assert.Contains("Duplicate found.", host.Run("row grApplTypeGroupLink add gcApplType=ELE"));
            // Application-type links are deleted by numeric key: removing 2 (BLD) leaves only the
            // new ELE row, keyed 3.
            host.Run("row grApplTypeGroupLink delete 2");
            string shown = host.Run("show");
            Assert.Contains("grApplTypeGroupLink: 1 rows", shown);
            Assert.Contains("[3] gcApplType=ELE", shown);
        }

        [Fact]
        public void WorkTypesAreLinkedAndUnlinked() {
            var host = Leaf("Building work", "AW", "WorkType");
            Assert.Contains("Invalid work type.", host.Run("row grWorkTypeGroupLink add gcWorkType=ZZZ"));
            // Work-type links are deleted by code, not by key; after adding ADD and deleting NEW,
            // only ADD remains.
            host.Run("row grWorkTypeGroupLink add gcWorkType=ADD", "row grWorkTypeGroupLink delete NEW");
            string shown = host.Run("show");
            Assert.Contains("grWorkTypeGroupLink: 1 rows", shown);
            Assert.Contains("[ADD] gcWorkType=ADD", shown);
        }

        [Fact]
        public void WorkGroupsArePickedLinkedAndUnlinked() {
            var host = Leaf("Dwellings", "WO", "WorkType");
            // The popup pick is written into the sourced cell gcApplType, so the following add
            // with no fields posts the picked group as a new row keyed 6.
            host.Run("source grApplWorkGroupLink!gcApplType", "click OnWorkGroupPopup", "row gWorkGroups select \"Remodel work\"");
            host.Run("row grApplWorkGroupLink add");
            Assert.Contains("[6] gcApplType=Remodel work", host.Run("show"));
            // Nothing is not a group name, so the link is refused.
            Assert.Contains("Invalid group link.", host.Run("row grApplWorkGroupLink add gcApplType=Nothing"));
            // Deleting the original row, key 2, leaves just the picked link.
            host.Run("row grApplWorkGroupLink delete 2");
            Assert.Contains("grApplWorkGroupLink: 1 rows", host.Run("show"));
        }

        [Fact]
        public void OccupancyTypesAreLinkedAndUnlinked() {
            var host = Leaf("Dwellings", "WO", "OccupancyType");
            Assert.Contains("Invalid occupancy type.", host.Run("row grOccupancyTypeGroupLink add gcOccupancyType=Q"));
            host.Run("row grOccupancyTypeGroupLink add gcOccupancyType=B", "row grOccupancyTypeGroupLink delete R3");
            string shown = host.Run("show");
            Assert.Contains("grOccupancyTypeGroupLink: 1 rows", shown);
            Assert.Contains("[B] gcOccupancyType=B", shown);
        }

        [Fact]
        public void InspectionTypesArePickedLinkedAndUnlinked() {
            var host = Leaf("Framing results", "IR", "InspectionType");
            // Both types 2 and 3 are picked. OnSelect reports a duplicate for 2, which is already
            // linked, yet 3 (FIN) is still linked, as the result after deleting 2 shows.
            host.Run("click OnInspectionTypePopup", "row gAllCheckTypes select 2", "row gAllCheckTypes select 3");
            Assert.Contains("Duplicate found.", host.Run("click OnSelect"));
            host.Run("row grInspectionTypeGroupLink delete 2");
            string shown = host.Run("show");
            Assert.Contains("grInspectionTypeGroupLink: 1 rows", shown);
            Assert.Contains("[3] gcInspectionTypeKey=3 | gcInspectionType=FIN", shown);
        }

        [Fact]
        public void InspectionResultsArePickedLinkedAndUnlinked() {
            var host = Leaf("Framing results", "IR", "Result");
            // F is typed into the cell before the popup opens; FAIL is picked from gResults and
            // then posted by an add with no fields.
            host.Run("set grInspectionResultGroupLink!gcInspectionResult F", "source grInspectionResultGroupLink!gcInspectionResult",
                "click OnInspectionResPopup", "row gResults select FAIL", "row grInspectionResultGroupLink add");
            Assert.Contains("Invalid inspection result.", host.Run("row grInspectionResultGroupLink add gcInspectionResult=NOPE"));
            // Inspection-result links are deleted by code, leaving only FAIL.
            host.Run("row grInspectionResultGroupLink delete PASS");
            string shown = host.Run("show");
            Assert.Contains("grInspectionResultGroupLink: 1 rows", shown);
            Assert.Contains("[FAIL] gcInspectionResult=FAIL", shown);
        }

        [Fact]
        public void ReviewTypesArePickedLinkedAndUnlinked() {
            var host = Leaf("Plan results", "RR", "ReviewType");
            // OnSelect alone links the picked review type, key 3; deleting the existing key 2
            // leaves the ELR row.
            host.Run("click OnReviewTypePopup", "row gAllCheckTypes select 3", "click OnSelect", "row grReviewTypeGroupLink delete 2");
            string shown = host.Run("show");
            Assert.Contains("grReviewTypeGroupLink: 1 rows", shown);
            Assert.Contains("gcReviewType=ELR", shown);
        }

        [Fact]
        public void ReviewResultsArePickedLinkedAndUnlinked() {
            var host = Leaf("Plan results", "RR", "Result");
            // DENY is picked from the popup into the sourced cell and then posted by an add with
            // no fields.
            host.Run("source grReviewResultGroupLink!gcReviewResult", "click OnReviewResPopup", "row gResults select DENY",
                "row grReviewResultGroupLink add");
            // APPR is already linked to this leaf, so adding it again is refused.
            Assert.Contains("Duplicate found.", host.Run("row grReviewResultGroupLink add gcReviewResult=APPR"));
            host.Run("row grReviewResultGroupLink delete APPR");
            string shown = host.Run("show");
            Assert.Contains("grReviewResultGroupLink: 1 rows", shown);
            Assert.Contains("[DENY] gcReviewResult=DENY", shown);
        }

        [Fact]
        public void CloseEndsTheManager() {
            var host = new HostSession("filtercodes.tsv");
            host.Run("start Welririx.CDR.Use.UseFilterCodeTypeManagerApplet");
            // OnFilterSetupClosed ends the applet, leaving no view.
            Assert.Contains("view: (none)", host.Run("click OnFilterSetupClosed"));
        }
    }
}
