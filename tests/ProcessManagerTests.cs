/*
 * Checks the Process Manager tree and the status code popup against the processmanager.tsv data.
 * The tree tests expand nodes by key and expect child nodes to appear only under expanded parents.
 * Selecting a node should swap the control shown in uccTypes. The popup tests run a code search
 * with and without the effective-only tick.
 */
using System.Linq;
using Xunit;

namespace Welririx.CDR.Use.Tests {

    public class ProcessManagerTests {
        /// <summary>
        /// Prefix for commands that address a node of trProcessManagerTree by its key, followed by
        /// an action such as expand or select.
        /// </summary>
        private const string Tree = "node trProcessManagerTree ";

        [Fact]
        public void TheTreeListsCategoriesTypesAndTheirGroups_AndASelectionSwapsTheDetailView() {
            var host = new HostSession("processmanager.tsv");
            string shown = host.Run("start Welririx.CDR.Use.UseProcessManagerApplet", "show");
            // Keeps only the lines indented by exactly four spaces and takes their first word.
            // These are the top-level nodes: "    treeNodeFeeSchedules ..." is kept, while "
            // 2@AT ..." is dropped because its fifth character is a space.
            Assert.Equal(new[] { "treeNodeApplicationTypes", "treeNodeFeeSchedules" },
                shown.Split('\n').Where(l => l.StartsWith("    ") && l[4] != ' ').Select(l => l.Trim().Split(' ')[0]));
            host.Run(Tree + "treeNodeApplicationTypes expand");
            shown = host.Run("show");
            Assert.Contains("2@AT \"Residential\"", shown);
            Assert.Contains("TYPE_3@AT \"ELE - Electrical permit\"", shown);
            // TYPE_2@AT stays hidden while its parent 2@AT is collapsed.
            Assert.DoesNotContain("TYPE_2@AT", shown);

            // Each parent is expanded before its child, so every key is already in the tree when
            // it is addressed.
            host.Run(Tree + "2@AT expand", Tree + "TYPE_2@AT expand", Tree + "IPS_2@PS expand");
            shown = host.Run("show");
            Assert.Contains("TYPE_2@AT \"BLD - Building permit\"", shown);
            Assert.Contains("ICAT_2@AT \"Inspections\"", shown);
            Assert.Contains("PS@2 \"APPLIED", shown);

            host.Run(Tree + "TYPE_2@AT select");
            Assert.Contains("uccTypes: ~/UseApplicationTypesGrid.ascx", host.Run("show"));
            // A process state node shows an empty check type grid instead of the application types
            // grid.
            host.Run(Tree + "IPS_2@PS select");
            Assert.Contains("uccTypes: ~/UseProcessManagerCheckTypeGridEmpty.ascx", host.Run("show"));
        }
    }

    public class StatusCodePopupTests {

        [Fact]
        public void SearchListsTheTypesCodesLikeThePattern_EffectiveOnlyWhileTicked() {
            var host = new HostSession("processmanager.tsv");
            // Searches for codes with "O" while effective-only is still ticked, as it is at start.
            host.Run("start Welririx.CDR.Use.UseStatusCodePopupApplet true 2", "set ebCode O", "click OnSearch");
            string shown = host.Run("show");
            Assert.Contains("gStatusCodes: 1 rows", shown);
            Assert.Contains("[OPEN]", shown);
            host.Run("set cbEffectiveOnly false", "click OnSearch");
            shown = host.Run("show");
            Assert.Contains("gStatusCodes: 2 rows", shown);
            Assert.Contains("[OLD]", shown);
            // HOLD contains an O but is never listed, so the expected matches are the codes that
            // begin with the entered text.
            Assert.DoesNotContain("[HOLD]", shown);
        }
    }
}
