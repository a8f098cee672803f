/*
 * Drives the Process Manager applet through scripted HostSession commands against detailtypes.tsv.
 * It asserts on the text that Run returns. The tests cover listing, adding, editing, cancelling
 * and deleting detail types of the Application, Inspection and Review kinds, on both an
 * application-type node and a milestone node, then the detail-page wizard and the standalone
 * picker applets. Every test starts its own session, so no state crosses tests, but inside a test
 * each command acts on the session left by the ones before it. Node opens the tree down to a node,
 * Wizard goes on into the page wizard, and Grid and PageBox turn a kind name into the control
 * names its form uses.
 */
using Xunit;

namespace Welririx.CDR.Use.Tests {

    /// <summary>Detail types of application types and milestones, the detail-type editor,
    /// the detail-page wizards and the detail-page pickers, on detailtypes.tsv.</summary>
    public class DetailTypeTests {
        /// <summary>
        /// Every tree command has the form "node trProcessManagerTree &lt;node id&gt;
        /// &lt;action&gt;". The trailing space lets a node id be appended directly.
        /// </summary>
        private const string Tree = "node trProcessManagerTree ";

        /// <summary>The Process Manager with BLD's tree (and its milestone APPLIED) open, the node selected.</summary>
        private static HostSession Node(string node) {
            // A fresh session per call, so each test reads detailtypes.tsv as stored and not as an
            // earlier test left it.
            var host = new HostSession("detailtypes.tsv");
            // Expands level by level, from the application-types root through TYPE_2@AT, IPS_2@PS
            // and PS@2, and only then selects. A node passed in must therefore be one that appears
            // once these levels are open.
            host.Run("start Welririx.CDR.Use.UseProcessManagerApplet", Tree + "treeNodeApplicationTypes expand", Tree + "TYPE_2@AT expand",
                Tree + "IPS_2@PS expand", Tree + "PS@2 expand", Tree + node + " select");
            return host;
        }

        /// <summary>
        /// Builds the grid control name from the kind exactly as passed: "Inspection" gives
        /// "gridInspectionDetails", so callers pass the capitalised kind.
        /// </summary>
        private static string Grid(string kind) { return "grid" + kind + "Details"; }

        /// <summary>
        /// Each case gives the node id, the user control loaded into uccTypes, the row count and a
        /// fragment of one rendered row. The APPLICATIONTYPE nodes list 4 rows and the PROCESSSTATE
        /// nodes 1.
        /// </summary>
        [Theory]
        [InlineData("APPLICATIONDETAILS_2@APPLICATIONTYPE", "UseApplicationDetailsAddOn.ascx", "4 rows", "[3] gridColumn1=3 | gridColumn2=Owner notes")]
        [InlineData("APPLICATIONDETAILS_2@PROCESSSTATE", "UseApplicationDetails.ascx", "1 rows", "gridColumn5=APPLIED")]
        [InlineData("INSPECTIONDETAILS_2@APPLICATIONTYPE", "UseInspectionDetailsAddOn.ascx", "4 rows", "[4] gridColumn1=4 | gridColumn2=FRM | gridColumn3=Framing notes")]
        [InlineData("INSPECTIONDETAILS_2@PROCESSSTATE", "UseInspectionDetailTypes.ascx", "1 rows", "gridColumn2=FIN | gridColumn3=Final checklist")]
        [InlineData("REVIEWDETAILS_2@APPLICATIONTYPE", "UseReviewDetailsAddOn.ascx", "4 rows", "gridColumn2=PLN | gridColumn3=Plan notes")]
        [InlineData("REVIEWDETAILS_2@PROCESSSTATE", "UseReviewDetails.ascx", "1 rows", "gridColumn2=FIRE | gridColumn3=Fire notes")]
        public void TheDetailTypesOfTheTypeAndOfTheMilestoneAreListed(string node, string view, string count, string row) {
            // show dumps the current view as text. All checks are substring matches, so other
            // content in the dump does not affect them.
            string shown = Node(node).Run("show");
            Assert.Contains("uccTypes: ~/" + view, shown);
            Assert.Contains("Details: " + count, shown);
            Assert.Contains(row, shown);
        }

        [Fact]
        public void ANewApplicationDetailTypeIsSavedWithItsMilestoneAndAccessGroup_ANameInUseOrARefusedTypeIsNot() {
            var host = Node("APPLICATIONDETAILS_2@APPLICATIONTYPE");
            // The milestone NOPE is not rejected on the first click; the refusal text is returned
            // by the access-group save that follows.
            host.Run("row gridApplicationDetails add", "set ebDescription Bad milestone", "set ebProcessState NOPE", "click OnSaveDetailType");
            Assert.Contains("Invalid milestone NOPE.", host.Run("click OnSaveDetailAccessGroup"));
            // Cancel clears the refused attempt. The milestone is then typed in lower case,
            // "issued", and is later listed as ISSUED.
            host.Run("click OnRecordResultCancel", "row gridApplicationDetails add", "set ebDescription Site plan", "set ebProcessState issued");
            Assert.Contains("view: ~/UseApplicationDetailAccessGroup.aspx", host.Run("click OnSaveDetailType"));
            // The access group name defaults to the description, and "Site plan" is already used
            // by detail type 2, so this save is refused until the name is changed.
            Assert.Contains("The access group name already exists for another application detail type for this application type.", host.Run("click OnSaveDetailAccessGroup"));
            host.Run("set ebAccessGroupName Site plan 2", "click OnSaveDetailAccessGroup");
            // The new row shows key 7 with an empty page column and flag 0. Reselecting the node
            // refreshes the grid before it is checked.
            Assert.Contains("[7] gridColumn1=7 | gridColumn2=Site plan | gridColumn3= | gridColumn4=0 | gridColumn5=ISSUED", host.Run(Tree + "APPLICATIONDETAILS_2@APPLICATIONTYPE select", "show"));
            // Stored() returns the serialised store. A tab-separated "type, key" line proves the
            // record was persisted and not only shown in the grid.
            Assert.Contains("Welririx.CDR.Use.ApplicationDetailType\t7\t", host.Stored());
            // The refused first attempt left nothing in the store.
            Assert.DoesNotContain("Description=Bad milestone", host.Stored());
        }

        [Fact]
        public void AnEditedApplicationDetailTypeIsUpdated_AnUnknownMilestoneIsRefusedAndNotKept() {
            var host = Node("APPLICATIONDETAILS_2@APPLICATIONTYPE");
            // Selecting row 2 loads it into the form. NONE is then refused on the first save.
            host.Run("row gridApplicationDetails select 2", "set ebDescription Site layout", "set ebProcessState NONE");
            Assert.Contains("Invalid milestone NONE.", host.Run("click OnSaveDetailType"));
            // After the refusal row 2 still has its stored description and empty milestone, so
            // neither edited field was kept.
            Assert.Contains("[2] gridColumn1=2 | gridColumn2=Site plan | gridColumn3=Welririx.CDR.Use.ApplicationDetail.SitePlan | gridColumn4=1 | gridColumn5= |", host.Run("show"));
            // The form is loaded again before retrying with a valid milestone. The page class and
            // the flag in columns 3 and 4 survive the update.
            host.Run("row gridApplicationDetails select 2", "set ebDescription Site layout", "set ebProcessState APPLIED", "click OnSaveDetailType");
            Assert.Contains("gridColumn2=Site layout | gridColumn3=Welririx.CDR.Use.ApplicationDetail.SitePlan | gridColumn4=1 | gridColumn5=APPLIED",
                host.Run(Tree + "APPLICATIONDETAILS_2@APPLICATIONTYPE select", "show"));
        }

        [Fact]
        public void ADeletedApplicationDetailTypeGoesWithItsAccessGroup() {
            var host = Node("APPLICATIONDETAILS_2@APPLICATIONTYPE");
            // Deleting a key that is not in the grid returns "No row 99" instead of throwing.
            Assert.Contains("No row 99", host.Run("row gridApplicationDetails delete 99"));
            host.Run("row gridApplicationDetails delete 2");
            Assert.DoesNotContain("[2]", host.Run(Tree + "APPLICATIONDETAILS_2@APPLICATIONTYPE select", "show"));
            // Re-adding "Site plan" now goes straight back to the tree on the access-group save.
            // Before, that name collided, which shows the access group was removed along with
            // detail type 2.
            host.Run("row gridApplicationDetails add", "set ebDescription Site plan", "click OnSaveDetailType");
            Assert.Contains("view: ~/UseProcessManagerTree.aspx", host.Run("click OnSaveDetailAccessGroup"));
        }

        [Fact]
        public void OnAMilestoneTheNewDetailTypeTakesTheMilestone_ItsBoxIsDisabled() {
            // On a milestone node a new row takes the node's milestone APPLIED, and the box is
            // disabled so it cannot be changed.
            var host = Node("APPLICATIONDETAILS_2@PROCESSSTATE");
            Assert.Contains("ebProcessState = APPLIED [disabled]", host.Run("row gridApplicationDetails add", "show"));
            // Both saves run back to back. The default access group name "Milestone notes"
            // collides with nothing.
            host.Run("set ebDescription Milestone notes", "click OnSaveDetailType", "click OnSaveDetailAccessGroup");
            Assert.Contains("[7] gridColumn1=7 | gridColumn2=Milestone notes | gridColumn3= | gridColumn4=0 | gridColumn5=APPLIED", host.Run("show"));
        }

        [Fact]
        public void TheMilestoneAndTheConditionFormulaArePickedInTheirPopups() {
            var host = Node("APPLICATIONDETAILS_2@APPLICATIONTYPE");
            // Clicking a lookup box opens its popup grid. Selecting a row there writes the row's
            // display text back into the box.
            host.Run("row gridApplicationDetails add", "set ebDescription Foundation", "click ebProcessState");
            Assert.Contains("gProcessStates: 2 rows", host.Run("show"));
            // Process states are selected by code (ISSUED), calculation rows by key (3 here).
            host.Run("row gProcessStates select ISSUED", "click ebConditionFormula");
            Assert.Contains("CalcGrid: 2 rows", host.Run("show"));
            string form = host.Run("row CalcGrid select 3", "show");
            Assert.Contains("ebProcessState = ISSUED", form);
            Assert.Contains("ebConditionFormula = Is commercial", form);
            host.Run("click OnSaveDetailType", "click OnSaveDetailAccessGroup");
            // The condition is stored both as its name (gcCondition) and as its key
            // (gcConditionKey).
            Assert.Contains("gridColumn2=Foundation | gridColumn3= | gridColumn4=0 | gridColumn5=ISSUED | gcCondition=Is commercial | gcConditionKey=3", host.Run("show"));
        }

        [Theory]
        [InlineData("Has basement", "gcCondition=Has basement | gcConditionKey=2")]
        [InlineData("Unknown", "Invalid condition formula Unknown.")]
        public void AConditionFormulaTypedByNameIsFoundByIt(string formula, string expected) {
            // A formula typed by name is resolved to its key: "Has basement" gives key 2, while an
            // unknown name is refused.
            var host = Node("APPLICATIONDETAILS_2@APPLICATIONTYPE");
            host.Run("row gridApplicationDetails add", "set ebDescription Basement", "set ebConditionFormula " + formula, "click OnSaveDetailType");
            // The access-group output and the show output are joined so the expected text matches
            // wherever it appears.
            Assert.Contains(expected, host.Run("click OnSaveDetailAccessGroup") + host.Run("show"));
        }

        [Theory]
        [InlineData("Application", "Old permit data")]
        [InlineData("Inspection", "Framing notes")]
        [InlineData("Review", "Zoning notes")]
        public void CancelLeavesTheStoreUnchanged_AndTheEditedTypeAsStored(string kind, string description) {
            // Node ids are built as the upper-cased kind plus "DETAILS_2@APPLICATIONTYPE", for
            // example "INSPECTIONDETAILS_2@APPLICATIONTYPE".
            var host = Node(kind.ToUpperInvariant() + "DETAILS_2@APPLICATIONTYPE");
            // Cancelling a new record returns to the tree view.
            Assert.Contains("view: ~/UseProcessManagerTree.aspx", host.Run("row " + Grid(kind) + " add", "set ebDescription Draft", "click OnRecordResultCancel"));
            // The count stays at 4, so the "Draft" row was never stored.
            Assert.Contains("Details: 4 rows", host.Run(Tree + kind.ToUpperInvariant() + "DETAILS_2@APPLICATIONTYPE select", "show"));
            // Editing row 4 and cancelling must leave the stored description in both the grid and
            // the reloaded form.
            host.Run("row " + Grid(kind) + " select 4", "set ebDescription Changed then cancelled", "click OnRecordResultCancel");
            Assert.Contains("=" + description + " |", host.Run("show"));
            // The trailing newline anchors the match at the end of the line. A longer, changed
            // description therefore cannot pass as a prefix.
            Assert.Contains("ebDescription = " + description + "\n", host.Run("row " + Grid(kind) + " select 4", "show"));
        }

        /// <summary>
        /// Only Inspection and Review appear here, because the type box exists only for those
        /// kinds. The Inspection row lists APPLIED in column 5, while the Review row leaves it
        /// empty.
        /// </summary>
        [Theory]
        [InlineData("Inspection", "FIN", "[6] gridColumn1=6 | gridColumn2=FIN | gridColumn3=Photos | gridColumn4= | gridColumn5=APPLIED")]
        [InlineData("Review", "PLN", "[6] gridColumn1=6 | gridColumn2=PLN | gridColumn3=Photos | gridColumn4= | gridColumn5= |")]
        public void ANewInspectionOrReviewDetailTypeIsSavedForThePickedType(string kind, string type, string row) {
            var host = Node(kind.ToUpperInvariant() + "DETAILS_2@APPLICATIONTYPE");
            host.Run("row " + Grid(kind) + " add", "set ebDescription Photos");
            // An empty type box fails validation before any type lookup happens.
            Assert.Contains("Validation " + kind + "TypeEditBox: A value is required.", host.Run("click OnSaveDetailType"));
            // An unknown code is refused with a message that uses the lower-cased kind, for
            // example "Invalid review type XX.".
            Assert.Contains("Invalid " + kind.ToLowerInvariant() + " type XX.", host.Run("set " + kind + "TypeEditBox XX", "click OnSaveDetailType"));
            // Picks the type in the gAllCheckTypes popup by row key: 3 when the case expects FIN,
            // otherwise 2. OnSelect writes the pick back into the box.
            host.Run("click " + kind + "TypeEditBox", "row gAllCheckTypes select " + (type == "FIN" ? 3 : 2), "click OnSelect");
            // A valid save moves on to the kind's own access-group page.
            Assert.Contains("view: ~/Use" + kind + "DetailAccessGroup.aspx", host.Run("click OnSaveDetailType"));
            host.Run("click OnSaveDetailAccessGroup");
            Assert.Contains(row, host.Run(Tree + kind.ToUpperInvariant() + "DETAILS_2@APPLICATIONTYPE select", "show"));
        }

        [Theory]
        [InlineData("Inspection", "FIN", "gridColumn2=FIN | gridColumn3=Final notes")]
        [InlineData("Review", "FIRE", "gridColumn2=FIRE | gridColumn3=Final notes")]
        public void AnEditedInspectionOrReviewDetailTypeIsUpdatedAndGetsItsAccessGroup(string kind, string type, string row) {
            var host = Node(kind.ToUpperInvariant() + "DETAILS_2@APPLICATIONTYPE");
            // Row 2 gets a new description, a typed type code and condition 2 picked from CalcGrid
            // before it is saved.
            host.Run("row " + Grid(kind) + " select 2", "set ebDescription Final notes", "set " + kind + "TypeEditBox " + type,
                "click ebConditionFormula", "row CalcGrid select 2");
            // After the save the access group name defaults to the edited description.
            Assert.Contains("ebAccessGroupName = Final notes", host.Run("click OnSaveDetailType", "show"));
            host.Run("click OnSaveDetailAccessGroup");
            string shown = host.Run(Tree + kind.ToUpperInvariant() + "DETAILS_2@APPLICATIONTYPE select", "show");
            // The page column keeps a class under the namespace Welririx.CDR.Use.<kind>Detail., so
            // editing does not clear it.
            Assert.Contains("[2] gridColumn1=2 | " + row + " | gridColumn4=Welririx.CDR.Use." + kind + "Detail.", shown);
            // CalcGrid key 2 is the same "Has basement" condition that the typed-name test
            // resolves.
            Assert.Contains("gcCondition=Has basement | gcConditionKey=2", shown);
        }

        [Theory]
        [InlineData("Inspection", "FIN")]
        [InlineData("Review", "FIRE")]
        public void ADetailTypeMadeOnAMilestoneIsDeletedWithItsAccessGroup(string kind, string type) {
            // Uses the milestone node, so the new row is made on a milestone.
            var host = Node(kind.ToUpperInvariant() + "DETAILS_2@PROCESSSTATE");
            // Both command strings are reused to make the same detail type a second time after the
            // delete.
            string add = "row " + Grid(kind) + " add", typeBox = "set " + kind + "TypeEditBox " + type;
            host.Run(add, typeBox, "set ebDescription Photos", "click OnSaveDetailType", "click OnSaveDetailAccessGroup");
            // The new row shows key 6, with the type code in column 2 and the description in
            // column 3.
            Assert.Contains("[6] gridColumn1=6 | gridColumn2=" + type + " | gridColumn3=Photos", host.Run("show"));
            host.Run("row " + Grid(kind) + " delete 6");
            Assert.DoesNotContain("[6]", host.Run(Tree + kind.ToUpperInvariant() + "DETAILS_2@PROCESSSTATE select", "show"));
            host.Run(add, typeBox, "set ebDescription Photos", "click OnSaveDetailType");
            // Re-creating an identical row passes the access-group save without a name clash,
            // which shows the first access group was deleted with the row.
            Assert.Contains("view: ~/UseProcessManagerTree.aspx", host.Run("click OnSaveDetailAccessGroup"));
        }

        /// <summary>The page wizard of the kind opened from the editor of detail type 'key' (on BLD's grid).</summary>
        private static HostSession Wizard(string kind, int key) {
            var host = Node(kind.ToUpperInvariant() + "DETAILS_2@APPLICATIONTYPE");
            // bSelectPage opens the page wizard for the row selected in the kind's grid.
            host.Run("row " + Grid(kind) + " select " + key, "click bSelectPage");
            return host;
        }

        /// <summary>
        /// The Application form holds its page in ClassName, while Inspection and Review use
        /// DetailPageEditBox.
        /// </summary>
        private static string PageBox(string kind) { return kind == "Application" ? "ClassName" : "DetailPageEditBox"; }

        [Theory]
        [InlineData("Application", 6)]
        [InlineData("Inspection", 4)]
        [InlineData("Review", 4)]
        public void ANewPageIsCreatedAndBecomesTheDetailTypesPage(string kind, int key) {
            var host = Wizard(kind, key);
            // For these rows the wizard preselects option 1. OnNext on option 1 goes to
            // CreateDetailPage.
            Assert.Contains("rbaUseDetail1 = 1", host.Run("show"));
            Assert.Contains("view: CreateDetailPage", host.Run("click OnNext"));
            // OnCreate with no page name is refused with a prompt.
            Assert.Contains("Enter the page's name.", host.Run("click OnCreate"));
            // The created class name is built as "Welririx.CDR.Use." + kind + "Detail." + the
            // typed name, and is written into the form's page box.
            Assert.Contains(PageBox(kind) + " = Welririx.CDR.Use." + kind + "Detail.Foundation", host.Run("set ebPageName Foundation", "click OnCreate", "show"));
            host.Run("click OnSaveDetailType", "click OnSaveDetailAccessGroup");
            Assert.Contains("Welririx.CDR.Use." + kind + "Detail.Foundation", host.Run(Tree + kind.ToUpperInvariant() + "DETAILS_2@APPLICATIONTYPE select", "show"));
        }

        [Theory]
        [InlineData("Application", 2, "Welririx.CDR.Use.ApplicationDetail.SitePlan")]
        [InlineData("Inspection", 2, "Welririx.CDR.Use.InspectionDetail.Checklist")]
        [InlineData("Review", 2, "Welririx.CDR.Use.ReviewDetail.Notes")]
        public void TheEditorShowsTheDetailTypesPage(string kind, int key, string page) {
            var host = Wizard(kind, key);
            // For detail type 2, which already has a page, the wizard preselects option 2.
            Assert.Contains("rbaUseDetail1 = 2", host.Run("show"));
            // Option 2 shows the current page read-only. OnClose returns to UseDetail1.aspx.
            Assert.Contains("ebClassName = " + page + " [disabled]", host.Run("click OnNext", "show"));
            Assert.Contains("view: ~/UseDetail1.aspx", host.Run("click OnClose"));
        }

        [Theory]
        [InlineData("Application", 6, 5, "Welririx.CDR.Use.ApplicationDetail.Wiring")]
        [InlineData("Inspection", 4, 2, "Welririx.CDR.Use.InspectionDetail.Checklist")]
        [InlineData("Review", 4, 5, "Welririx.CDR.Use.ReviewDetail.Survey")]
        public void AnExistingPageIsPicked(string kind, int key, int picked, string page) {
            var host = Wizard(kind, key);
            // Option 3 lists existing pages in DetailTypeGrid. A row picked by key and confirmed
            // with OnGridSelect becomes the page.
            host.Run("set rbaUseDetail1 3", "click OnNext", "row DetailTypeGrid select " + picked, "click OnGridSelect");
            Assert.Contains(PageBox(kind) + " = " + page, host.Run("show"));
        }

        [Theory]
        [InlineData("Application", 2, 4, "Application Type:\tBLD\r\nDetail Type:\tOwner notes")]
        [InlineData("Inspection", 2, 5, "Inspection Type:\tFIN\r\nDetail Type:\tFinal checklist")]
        [InlineData("Review", 2, 5, "Review Type:\tFIRE\r\nDetail Type:\tFire notes")]
        public void ASharedPageIsKept_AnotherIsRemoved(string kind, int shared, int other, string usedBy) {
            var host = Wizard(kind, shared);
            // Option 4 on a page shared with another detail type only reports its users,
            // tab-separated and CRLF-separated, for example "Review Type:\tFIRE\r\nDetail
            // Type:\tFire notes".
            string answer = host.Run("set rbaUseDetail1 4", "click OnNext");
            Assert.Contains("Page is used by: \r\n\r\n" + usedBy, answer);
            // The pattern "= \n" matches only an empty value, so this proves the shared page stays
            // in the box.
            Assert.DoesNotContain(PageBox(kind) + " = \n", host.Run("show"));
            // Cancels, reselects the node and opens the wizard for a row whose page is not shared.
            host.Run("click OnRecordResultCancel", Tree + kind.ToUpperInvariant() + "DETAILS_2@APPLICATIONTYPE select", "row " + Grid(kind) + " select " + other, "click bSelectPage");
            host.Run("set rbaUseDetail1 4", "click OnNext");
            // There, option 4 empties the page box.
            Assert.Contains(PageBox(kind) + " = \n", host.Run("show"));
        }

        [Theory]
        [InlineData("UseApplicationDetailsPopupApplet", "", "3 rows", "[5] intName=5 | gridColumn1=Wiring data")]
        [InlineData("UseApplicationDetailsPopupApplet", " 2", "3 rows", "[6] intName=6 | gridColumn1=Notes")]
        [InlineData("UseApplicationDetailsPopupApplet", " 2 true", "1 rows", "[2] intName=2 | gridColumn1=Site plan")]
        [InlineData("UseApplicationDetailsPopupApplet", " 2 OPEN true", "1 rows", "[2] intName=2 | gridColumn1=Site plan")]
        [InlineData("UseApplicationDetailsPopupApplet", " 3 true", "1 rows", "[5] intName=5 | gridColumn1=Wiring data")]
        [InlineData("UseInspectionDetailsPopupApplet", " 2", "4 rows", "[4] intName=4 | gridColumn1=Framing notes")]
        [InlineData("UseReviewDetailsPopupApplet", "", "3 rows", "[3] intName=3 | gridColumn1=Fire notes")]
        public void ThePickerListsTheDetailTypesInEffect_AndClosesWithTheChosenPage(string applet, string args, string count, string row) {
            // Pickers are started as applets of their own without the tree. Their arguments follow
            // the class name, separated by spaces.
            var host = new HostSession("detailtypes.tsv");
            string shown = host.Run("start Welririx.CDR.Use." + applet + args, "show");
            // The arguments change the listed set: with none, the application picker lists 3 rows,
            // and with " 2 true" only 1.
            Assert.Contains("DetailTypeGrid: " + count, shown);
            Assert.Contains(row, shown);
            // "Old permit data", the description of Application detail type 4, is never listed by
            // any picker variant.
            Assert.DoesNotContain("Old permit data", shown);
            // Select stays disabled until a row is chosen.
            Assert.Contains("NavBarSelectButton: Select -> OnSelect [disabled]", shown);
            // Takes the key from the second character of the row fragment: "[5] intName=5" gives
            // "5". This works only for single-digit keys.
            string key = row.Substring(1, 1);
            Assert.DoesNotContain("[disabled]", host.Run("row DetailTypeGrid select " + key, "show"));
            string closed = host.Run("click OnSelect");
            Assert.Contains("Closed with: ", closed);
            // The closing result carries the chosen key after a comma.
            Assert.Contains(", " + key, closed);
        }
    }
}
