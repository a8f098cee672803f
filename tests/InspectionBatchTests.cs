/*
 * Tests the periodic inspection batch applet over inspections.tsv, and the ApplicationType and
 * InspectionType business objects under it. NewBatch fills in the create form but does not save
 * it, so each test chooses when to click OnSaveInspectionSchedule. After saving, a test checks the
 * view it lands on and then restarts the applet with Start to see which batches were stored. The
 * last test works on the store directly to check that a collection loads only its parent's rows
 * and that a rolled-back transaction stores nothing.
 */
using Welririx.CDR.Use;
using Welririx.Core.Business;
using Xunit;

namespace Welririx.CDR.Use.Tests {

    public class InspectionBatchTests {
        private const string Start = "start Welririx.CDR.Use.UsePeriodicInspectionBatchConfigApplet";

        private static HostSession NewBatch(string applicationType, string inspectionType) {
            var host = new HostSession("inspections.tsv");
            // The generate-through date and the server name are fixed so the batch grid's columns
            // can be matched exactly.
            host.Run(Start, "click OnCreateInspectionBatch", "set ebApplicationType " + applicationType,
                "set ebInspectionType " + inspectionType, "set ebGenThru 2027-06-30", "set ebServerName batch1");
            return host;
        }

        [Fact]
        public void CreatedBatchIsSavedAndListed() {
            var host = NewBatch("BLD", "FIN");
            // A valid save returns to the batch list page.
            Assert.Contains("view: ~/UsePeriodicInspectionBatchConfig.aspx", host.Run("click OnSaveInspectionSchedule"));
            Assert.Contains("[2] gridColumn1=BLD | gridColumn2=FIN | gridColumn3=2027-06-30 | gridColumn4=batch1", host.Run("show"));
            // Restarting the applet on the same session still lists the batch, so it was stored
            // and not just shown.
            Assert.Contains("gInspectionBatch: 1 rows", host.Run(Start, "show"));
        }

        [Fact]
        public void EditedBatchIsUpdated() {
            var host = NewBatch("BLD", "FIN");
            // Selecting row 2 reopens the saved batch, and the second save updates it; the list
            // shows the new server name, not a second batch.
            host.Run("click OnSaveInspectionSchedule", "row gInspectionBatch select 2", "set ebServerName batch2", "click OnSaveInspectionSchedule");
            Assert.Contains("gridColumn4=batch2", host.Run(Start, "show"));
        }

        [Fact]
        public void InspectionTypeOfAnotherApplicationTypeIsNotSaved() {
            // WIR is ELE's inspection type, as the picker test shows, so a BLD batch with it is
            // not saved.
            var host = NewBatch("BLD", "WIR");
            host.Run("click OnSaveInspectionSchedule");
            // The session stays on the edit page, and the restarted list holds no batch.
            Assert.Contains("view: ~/UseInspectionBatchConfigEdit.aspx", host.Run("show"));
            Assert.Contains("gInspectionBatch: 0 rows", host.Run(Start, "show"));
        }

        [Fact]
        public void PickersWriteTheChosenCodes() {
            var host = new HostSession("inspections.tsv");
            // Clicking the application type box opens its picker grid.
            host.Run(Start, "click OnCreateInspectionBatch", "click ebApplicationType");
            Assert.Contains("[ELE] gcCode=ELE", host.Run("show"));
            host.Run("row gApplications select ELE", "click ebInspectionType");
            string popup = host.Run("show");
            // After ELE is picked, the inspection type picker lists just ELE's one type, key 4,
            // which fills the form as WIR.
            Assert.Contains("gAllCheckTypes: 1 rows", popup);
            host.Run("row gAllCheckTypes select 4", "click OnSelect");
            string edit = host.Run("show");
            Assert.Contains("ebApplicationType = ELE", edit);
            Assert.Contains("ebInspectionType = WIR", edit);
        }

        [Fact]
        public void CollectionLoadsOnlyItsParentsRows_AndRollBackLeavesTheStoreUnchanged() {
            // Clears the shared store so the counts below only count rows this test adds.
            Store.Clear();
            var bld = new ApplicationType { Name = "BLD" };
            var ele = new ApplicationType { Name = "ELE" };
            bld.Add();
            ele.Add();
            new InspectionType { ApplicationType = bld, Code = "FRM" }.Add();
            new InspectionType { ApplicationType = ele, Code = "WIR" }.Add();
            Assert.Equal(1, bld.InspectionTypes.Count);
            // A new ApplicationType that was never added loads no inspection types.
            Assert.Equal(0, new ApplicationType().InspectionTypes.Count);

            // FIN is added inside a transaction that is then rolled back. A fresh collection load
            // finds only FRM and WIR, so the rolled-back add was never stored.
            bld.BeginTransaction();
            new InspectionType { ApplicationType = bld, Code = "FIN" }.Add();
            bld.RollBackTransaction();
            var all = new InspectionTypeCollection();
            all.Load();
            Assert.Equal(2, all.Count);
        }
    }
}
