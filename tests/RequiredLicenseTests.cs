/*
 * Checks the required licence groups held in licences.tsv. A group is opened from the application
 * type BLD or from one of its milestones, and is edited in a dialog. Saving goes back to the tree,
 * while closing discards changes to the group's own fields. Licence type rows inside a group are
 * refused when they are unknown or repeat a type within one group number. Every test starts from
 * OpenBuildingType, so each works on a fresh HostSession.
 */
using Xunit;

namespace Welririx.CDR.Use.Tests {

    /// <summary>The required licence groups of an application type and of a milestone.</summary>
    public class RequiredLicenseTests {
        private const string Tree = "node trProcessManagerTree ";

        /// <summary>The Process Manager on licences.tsv with the application type BLD opened in the tree.</summary>
        private static HostSession OpenBuildingType() {
            var host = new HostSession("licences.tsv");
            // The nodes are expanded from the top down, because each child key only appears once
            // its parent is open.
            host.Run("start Welririx.CDR.Use.UseProcessManagerApplet", Tree + "treeNodeApplicationTypes expand", Tree + "2@AT expand",
                Tree + "TYPE_2@AT expand");
            return host;
        }

        /// <summary>The application type's licence groups shown, and group 2 (Builders: GC in group 1, EL in group 2) opened.</summary>
        private static HostSession OpenBuilders() {
            HostSession host = OpenBuildingType();
            // Row 2 of the group grid is Builders, so this opens its editing dialog.
            host.Run(Tree + "LCAT_2@AT select", "row gContractorLicenseGrid select 2");
            return host;
        }

        [Fact]
        public void TheGroupsOfTheApplicationTypeAndOfAMilestoneAreShown() {
            HostSession host = OpenBuildingType();
            host.Run(Tree + "LCAT_2@AT select");
            string shown = host.Run("show");
            Assert.Contains("uccTypes: ~/UseContractorLicensesGridAddOn.ascx", shown);
            // Builders has no process state, so the value after "gcProcessState=" is blank.
            Assert.Contains("[2] gcDescription=Builders | gcProcessState= ", shown);
            Assert.Contains("[3] gcDescription=Finishers | gcProcessState=ISSUED", shown);

            // At milestone PS@3 the grid holds only Finishers, the one group tied to that
            // milestone.
            host.Run(Tree + "IPS_2@PS expand", Tree + "PS@3 expand", Tree + "PSL_2@3 select");
            shown = host.Run("show");
            Assert.Contains("uccTypes: ~/UseContractorLicensesGrid.ascx", shown);
            Assert.Contains("uccTypes_gContractorLicenseGrid: 1 rows", shown);
            Assert.Contains("[3] gcDescription=Finishers", shown);
        }

        [Fact]
        public void AGroupAddedWithItsLicenceTypesIsSavedAndListed() {
            HostSession host = OpenBuildingType();
            host.Run(Tree + "LCAT_2@AT select", "click OnContractorLicensesAdd");
            Assert.Contains("view: ~/UseContractorLicenseGroupAddOn.aspx", host.Run("show"));
            host.Run("set EBDescription Electrical", "click EBAddOnProcessState");
            Assert.Contains("gProcessStates: 2 rows", host.Run("show"));
            // Picks ISSUED as the state and row 3 of the condition formulas, then adds EL and GC
            // under different group numbers.
            host.Run("row gProcessStates select ISSUED", "click EBAddOnConditionFormula", "row CalcGrid select 3",
                "row gLicenseGroupTypes add GDColContractorLicenseType=EL GDColGroupNumber=1",
                "row gLicenseGroupTypes add GDColContractorLicenseType=GC GDColGroupNumber=2");
            Assert.Contains("view: ~/UseProcessManagerTree.aspx", host.Run("click OnSaveLicenseGroup"));
            // The new group takes key 4, after the existing keys 2 and 3, and shows the condition
            // as its text "Over three storeys".
            Assert.Contains("[4] gcDescription=Electrical | gcProcessState=ISSUED | gcCondition=Over three storeys", host.Run("show"));

            host.Run("row gContractorLicenseGrid select 4");
            string group = host.Run("show");
            Assert.Contains("GDColContractorLicenseType=EL | GDColGroupNumber=1", group);
            Assert.Contains("GDColContractorLicenseType=GC | GDColGroupNumber=2", group);
        }

        [Fact]
        public void AGroupAddedAtAMilestoneBelongsToIt() {
            HostSession host = OpenBuildingType();
            // A group added from a milestone node opens the plain dialog rather than the add-on
            // one, with the milestone's state already filled in.
            host.Run(Tree + "IPS_2@PS expand", Tree + "PS@2 expand", Tree + "PSL_2@2 select", "click OnContractorLicensesAdd");
            string dialog = host.Run("show");
            Assert.Contains("view: ~/UseContractorLicenseGroup.aspx", dialog);
            Assert.Contains("EBAddOnProcessState = APPLIED", dialog);
            host.Run("set EBDescription Applicants", "click OnSaveLicenseGroup");
            string shown = host.Run("show");
            Assert.Contains("uccTypes_gContractorLicenseGrid: 1 rows", shown);
            Assert.Contains("[4] gcDescription=Applicants | gcProcessState=APPLIED", shown);
        }

        [Fact]
        public void ARefusedNewGroupStaysUnsaved_AndLeavesNoLicenceTypeToTheNextGroup() {
            HostSession host = OpenBuildingType();
            // GC is a known licence type and XY is not, so the save below is refused.
            host.Run(Tree + "LCAT_2@AT select", "click OnContractorLicensesAdd", "set EBDescription Glaziers",
                "row gLicenseGroupTypes add GDColContractorLicenseType=GC GDColGroupNumber=1",
                "row gLicenseGroupTypes add GDColContractorLicenseType=XY GDColGroupNumber=1");
            Assert.Contains("Invalid value for Required License Type", host.Run("click OnSaveLicenseGroup"));
            // The refused dialog keeps both rows, and the group is not stored.
            Assert.Contains("gLicenseGroupTypes: 2 rows", host.Run("show"));
            // After the dialog is closed, a new group is added and saved. It gets key 4, so the
            // refused Glaziers group never took a key. Its empty licence type grid shows that no
            // rows carried over from the closed dialog.
            host.Run("row gLicenseGroupTypes add GDColContractorLicenseType=PL GDColGroupNumber=1", "click OnLicenseGroupClose",
                "click OnContractorLicensesAdd", "set EBDescription Painters", "click OnSaveLicenseGroup", "row gContractorLicenseGrid select 4");
            string group = host.Run("show");
            Assert.Contains("EBDescription = Painters", group);
            Assert.Contains("gLicenseGroupTypes: 0 rows", group);
        }

        [Fact]
        public void AGroupOpenedAtAMilestoneOffersTheMilestonesOfItsType() {
            HostSession host = OpenBuildingType();
            host.Run(Tree + "IPS_2@PS expand", Tree + "PS@3 expand", Tree + "PSL_2@3 select", "row gContractorLicenseGrid select 3",
                "click EBAddOnProcessState");
            string popup = host.Run("show");
            Assert.Contains("gProcessStates: 2 rows", popup);
            // The popup lists exactly two states, and WIRED is not among them.
            Assert.DoesNotContain("WIRED", popup);
        }

        [Fact]
        public void AnOpenedGroupIsChangedAndSaved() {
            HostSession host = OpenBuilders();
            Assert.Contains("EBDescription = Builders", host.Run("show"));
            // The quotes keep the two words as one value.
            host.Run("set EBDescription \"Builders and framers\"", "click OnSaveLicenseGroup");
            Assert.Contains("[2] gcDescription=Builders and framers", host.Run("show"));
        }

        [Fact]
        public void ADeletedGroupLeavesTheGridAndTheStoreWithItsLicenceTypes() {
            HostSession host = OpenBuildingType();
            host.Run(Tree + "LCAT_2@AT select", "row gContractorLicenseGrid delete 2");
            Assert.Contains("uccTypes_gContractorLicenseGrid: 1 rows", host.Run("show"));
            // Moving to another node and back reloads the grid. Builders is then gone, so the
            // delete reached the store and not just the grid.
            host.Run(Tree + "TYPE_2@AT select", Tree + "LCAT_2@AT select");
            Assert.DoesNotContain("Builders", host.Run("show"));
        }

        [Fact]
        public void LicenceTypesAreAddedChangedAndDeletedInsideTheGroup() {
            HostSession host = OpenBuilders();
            // Adds PL, moves row 3 (EL) to group number 3 and deletes row 2. The dialog is then
            // closed, not saved, and the group is reopened. The checks show that licence type rows
            // are stored as they change, unlike the description in the next test.
            host.Run("row gLicenseGroupTypes add GDColContractorLicenseType=PL GDColGroupNumber=1",
                "row gLicenseGroupTypes update 3 GDColGroupNumber=3", "row gLicenseGroupTypes delete 2", "click OnLicenseGroupClose",
                "row gContractorLicenseGrid select 2");
            string group = host.Run("show");
            Assert.Contains("gLicenseGroupTypes: 2 rows", group);
            Assert.Contains("[3] gcKey=3 | GDColContractorLicenseType=EL | GDColGroupNumber=3", group);
            Assert.Contains("GDColContractorLicenseType=PL | GDColGroupNumber=1", group);
        }

        [Fact]
        public void ClosingTheDialogKeepsTheStoredGroup() {
            HostSession host = OpenBuilders();
            // The description change is only on the form, so closing the dialog drops it.
            host.Run("set EBDescription Renamed");
            Assert.Contains("view: ~/UseProcessManagerTree.aspx", host.Run("click OnLicenseGroupClose"));
            string shown = host.Run("show");
            Assert.Contains("[2] gcDescription=Builders |", shown);
            Assert.DoesNotContain("Renamed", shown);
        }

        [Theory]
        [InlineData("GC", "1", "Validation gLicenseGroupTypes: GC already present for group 1.")]
        [InlineData("XX", "1", "Validation gLicenseGroupTypes!GDColContractorLicenseType: Invalid value for Required License Type")]
        public void ALicenceTypeTwiceInAGroupNumberOrUnknownIsRefused(string code, string group, string message) {
            HostSession host = OpenBuilders();
            // Builders already holds GC in group 1, and XX is not a known licence type. Either row
            // is refused and the grid keeps its two rows.
            string output = host.Run("row gLicenseGroupTypes add GDColContractorLicenseType=" + code + " GDColGroupNumber=" + group);
            Assert.Contains(message, output);
            Assert.Contains("gLicenseGroupTypes: 2 rows", host.Run("show"));
        }

        [Fact]
        public void ALicenceTypeTwiceAmongRowsAddedTogetherIsRefused() {
            HostSession host = OpenBuilders();
            // " ; " puts two rows in one add command. The first PL is accepted, giving 3 rows, and
            // the repeat within the same command is refused.
            string output = host.Run("row gLicenseGroupTypes add GDColContractorLicenseType=PL GDColGroupNumber=1"
                + " ; GDColContractorLicenseType=PL GDColGroupNumber=1");
            Assert.Contains("PL already present for group 1.", output);
            Assert.Contains("gLicenseGroupTypes: 3 rows", host.Run("show"));
        }

        [Fact]
        public void ASecondGroupOfTheSameDescriptionIsRefused() {
            HostSession host = OpenBuildingType();
            host.Run(Tree + "LCAT_2@AT select", "click OnContractorLicensesAdd", "set EBDescription Builders");
            // The description is compared within application type BLD. The refused save leaves the
            // add-on dialog open.
            Assert.Contains("License Group Builders with Application type BLD already exists.", host.Run("click OnSaveLicenseGroup"));
            Assert.Contains("view: ~/UseContractorLicenseGroupAddOn.aspx", host.Run("show"));
        }
    }
}
