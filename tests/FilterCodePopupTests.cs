/*
 * Drives the filter-code popup applet through a HostSession loaded with filtercodes.tsv by sending
 * it text commands and checking the text each command returns. Every theory runs once per row of
 * Kinds. That way the same rules for search, select, clear, add, change and delete are checked for
 * work types, occupancy types, inspection results and review results. Open starts the applet with
 * a type's arguments and an initial code. Each test then chains more commands on that same
 * session, so later commands see the rows that earlier ones saved.
 */
using System.Collections.Generic;
using Xunit;

#pragma warning disable xUnit1026 // each test takes the whole row of its kind and uses some of it

namespace Welririx.CDR.Use.Tests {

    public class FilterCodePopupTests {
        /// <summary>
        /// Ends in a space so the kind's arguments can follow directly; Open then adds one more
        /// space and the initial code.
        /// </summary>
        private const string Start = "start Welririx.CDR.Use.UseFilterCodePopupApplet ";
        /// <summary>
        /// Ends with "gcCode=" so each test appends the code to add; every added row also carries
        /// an effective date and a blank expire date, which the search output is later matched
        /// against.
        /// </summary>
        private const string Add = "row gFilterCodePopup add gcDescription=Added gcEffectiveDate=2024-01-01 gcExpireDate= gcCode=";

        /// <summary>Each kind: the start arguments of a type with a filter group and of one without; the group's
        /// code, a code of no group and the expired code (tests/data/filtercodes.tsv).</summary>
        public static IEnumerable<object[]> Kinds {
            get {
                // Each row follows the parameter order of the theories: grouped type, ungrouped
                // type, linked code, other code, expired code. For work types, "Worktype BLD"
                // lists only NEW, while "Worktype ELE" lists 2 rows and hides DEM until the
                // effective-only filter is cleared.
                yield return new object[] { "Worktype BLD", "Worktype ELE", "NEW", "ADD", "DEM" };
                yield return new object[] { "OccupancyType NEW", "OccupancyType ADD", "R3", "B", "H" };
                yield return new object[] { "InspectionResult 2", "InspectionResult 3", "PASS", "FAIL", "CANC" };
                yield return new object[] { "ReviewResult 2", "ReviewResult 3", "APPR", "DENY", "HOLD" };
            }
        }

        /// <summary>
        /// The default code is a quoted empty string, so the start command always carries a code
        /// argument even when the test wants none. Each call builds its own HostSession.
        /// </summary>
        private static HostSession Open(string args, string code = "\"\"") {
            var host = new HostSession("filtercodes.tsv");
            host.Run(Start + args + " " + code);
            return host;
        }

        [Theory, MemberData(nameof(Kinds))]
        public void SearchListsTheGroupsCodes_ElseAllCurrentCodes(string grouped, string ungrouped, string linked, string other, string expired) {
            // The grouped type restricts the list to its group's single code.
            string shown = Open(grouped).Run("show");
            Assert.Contains("gFilterCodePopup: 1 rows", shown);
            Assert.Contains("[" + linked + "]", shown);
            // Kept in a variable because the filter change and the new search below must run on
            // this same session.
            var host = Open(ungrouped);
            shown = host.Run("show");
            Assert.Contains("gFilterCodePopup: 2 rows", shown);
            Assert.DoesNotContain("[" + expired + "]", shown);
            // OnSearch is clicked after clearing cbEffectiveOnly, and only the output of that
            // search is expected to include the expired code.
            Assert.Contains("[" + expired + "]", host.Run("set cbEffectiveOnly false", "click OnSearch", "show"));
        }

        [Fact]
        public void ReopenedForATypeWithoutGroups_ListsAllCurrentCodes() {
            // Starts with a type that has a group, so the list first holds just that group's code.
            var host = Open("FilterCodeGroupType BLD");
            Assert.Contains("gFilterCodePopup: 1 rows", host.Run("show"));
            // InitView re-enters the popup with a type that has no group. The search that follows
            // must list 2 current codes, including B, so the first type's group filter must not
            // carry over.
            string shown = host.Run("click InitView FilterCodeGroupType ELE \"\"", "click OnSearch", "show");
            Assert.Contains("gFilterCodePopup: 2 rows", shown);
            Assert.Contains("[B]", shown);
        }

        [Theory, MemberData(nameof(Kinds))]
        public void SelectReturnsTheSelectedCode(string grouped, string ungrouped, string linked, string other, string expired) {
            var host = Open(ungrouped);
            // With no row selected, OnSelect must not close the popup.
            Assert.DoesNotContain("Closed with", host.Run("click OnSelect"));
            // The closing text gives the selected code, an empty second value and the type name
            // String; for work types it reads "Closed with: ADD, , String".
            Assert.Contains("Closed with: " + other + ", , String", host.Run("row gFilterCodePopup select " + other, "click OnSelect"));
        }

        [Theory, MemberData(nameof(Kinds))]
        public void ClearEmptiesTheSearchBoxesAndTheList(string grouped, string ungrouped, string linked, string other, string expired) {
            // The other code is passed as the initial code, so ebCode starts filled in.
            var host = Open(ungrouped, other);
            Assert.Contains("ebCode = " + other + "\n", host.Run("show"));
            string shown = host.Run("click OnClear", "show");
            // The trailing newline makes the check require ebCode to be exactly empty, not just to
            // start with the prefix.
            Assert.Contains("ebCode = \n", shown);
            // OnClear leaves the grid with 0 rows instead of searching again.
            Assert.Contains("gFilterCodePopup: 0 rows", shown);
        }

        [Theory, MemberData(nameof(Kinds))]
        public void AddedCodeIsSaved_EmptyOrDuplicateCodeIsRefused(string grouped, string ungrouped, string linked, string other, string expired) {
            var host = Open(ungrouped);
            // Add plus a quoted empty string gives gcCode="", which is refused with a message
            // keyed to the grid column.
            Assert.Contains("Validation grid!gcCode: Enter a code.", host.Run(Add + "\"\""));
            // The linked code is already stored, so adding it again is refused and the message
            // names it.
            Assert.Contains(linked + " already exists.", host.Run(Add + linked));
            // Assert.Equal on the whole output means a successful add must print nothing but the
            // result line.
            Assert.Equal("Result: Success\n", host.Run(Add + "ZZ"));
            // A row given no dates is accepted, and the search below shows its effective date
            // still blank.
            Assert.Equal("Result: Success\n", host.Run("row gFilterCodePopup add gcCode=YY gcDescription=Undated"));
            string shown = host.Run("click OnSearch", "show");
            Assert.Contains("[ZZ] gcCode=ZZ | gcDescription=Added | gcEffectiveDate=2024-01-01 | gcExpireDate=\n", shown);
            Assert.Contains("[YY] gcCode=YY | gcDescription=Undated | gcEffectiveDate= | gcExpireDate=\n", shown);
        }

        [Theory, MemberData(nameof(Kinds))]
        public void ChangedCodeIsSaved_UnknownCodeIsRefused(string grouped, string ungrouped, string linked, string other, string expired) {
            var host = Open(ungrouped);
            // The update names its row by code and changes only the description and the expire
            // date.
            host.Run("row gFilterCodePopup update " + other + " gcDescription=Changed gcExpireDate=2099-12-31");
            string shown = host.Run("click OnSearch", "show");
            Assert.Contains("[" + other + "] gcCode=" + other + " | gcDescription=Changed", shown);
            Assert.Contains("gcExpireDate=2099-12-31", shown);
            // Giving an existing row the new gcCode XX is refused with the cannot-find message, so
            // a code cannot be renamed through an update.
            Assert.Contains("Validation grid!gcCode: Cannot find updating code.", host.Run("row gFilterCodePopup update " + other + " gcCode=XX"));
        }

        [Theory, MemberData(nameof(Kinds))]
        public void DeletedCodeIsGone_CodeInAGroupIsKept(string grouped, string ungrouped, string linked, string other, string expired) {
            var host = Open(ungrouped);
            // The linked code belongs to a filter group, so deleting it is refused.
            Assert.Contains("is listed in filter group", host.Run("row gFilterCodePopup delete " + linked));
            // Deleting the other code takes the ungrouped list from 2 rows to 1, without another
            // search, and the row that remains is the linked code.
            string shown = host.Run("row gFilterCodePopup delete " + other, "show");
            Assert.Contains("gFilterCodePopup: 1 rows", shown);
            Assert.Contains("[" + linked + "]", shown);
        }
    }
}
