/*
 * Loads the periodic inspection batch configurations and shows them on the batch configuration
 * page. InitView stores the collection under one key in both applet state and the component list.
 * The create and edit handlers read it back from the component list, so InitView must run first.
 * Both handlers open the same edit child applet: create passes the collection and a new
 * configuration, and edit passes the one matching configuration. When the child closes, the
 * callback refreshes the grid.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.CDR;

using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use {
    /// <summary>
    /// CDR Child Visual Applet class.
    /// </summary>
    public class UsePeriodicInspectionBatchConfigApplet : ChildVisualApplet {
        /// <summary>
        /// Key for the collection in both the state store and the component list; the handlers look
        /// the collection up by this same key.
        /// </summary>
        private const string m_BatchConfigurations = "BatchConfigurations";
        private const string m_BatchConfiguration = "BatchConfig";
 
        public UsePeriodicInspectionBatchConfigApplet() {

        }

        public Result InitView() {
            Result result = Result.Success;

            try {

                // The collection is built by type name through the applet factory; if that yields
                // null, the method returns Success without setting a view page.
                IPeriodicInspectionBatchConfigurationCollection batches = (IPeriodicInspectionBatchConfigurationCollection)base.NewComponent("Welririx.CDR.Use.PeriodicInspectionBatchConfigurationCollection");

                if (batches != null) {

                    // The load result is returned as is; on failure the collection is neither
                    // stored nor registered and no page is shown.
                    result = batches.Load();

                    if (result.IsSuccess) {

                        SaveStateValue(m_BatchConfigurations, batches);

                        // This overwrites the load result, and the collection is registered on the
                        // next line whatever SetViewPage returns.
                        result = SetViewPage(this.PagePath + "/UsePeriodicInspectionBatchConfig.aspx");

                        CompList.Add(batches, m_BatchConfigurations);
                    }
                }

            } catch (Exception err) {
                // After an exception the result keeps its last value, so a throw from the factory
                // still returns Success.
                OpenErrorBox(err);
            }
            return result;
        }

        #region Controls Events
        /// <summary>
        /// This doument function cleans all page values from the applet state
        /// </summary>
        protected override void CleanUpStateSettings() {
            base.CleanUpStateSettings();
            ClearStateValue(m_BatchConfigurations);
        }
        public Result OnCreateInspectionBatch() {

            Result result = Result.Success;

            // A blank configuration for the child applet to fill in.
            IPeriodicInspectionBatchConfiguration batchConfig = (IPeriodicInspectionBatchConfiguration)NewComponent("Welririx.CDR.Use.PeriodicInspectionBatchConfiguration");

            if (batchConfig != null) {

                IPeriodicInspectionBatchConfigurationCollection batchConfigurations = (IPeriodicInspectionBatchConfigurationCollection)CompList.GetByID(m_BatchConfigurations);

                if (batchConfigurations != null) {

                    // The collection goes along with the new item, and
                    // InspectionBatchEditAppletClosed runs when the child closes.
                    result = CallChildApplet("Welririx.CDR.Use.UseInspectionBatchConfigEditApplet", new EventDelegate(InspectionBatchEditAppletClosed), batchConfigurations, batchConfig);
                }
            }

            return result;
        }

        public Result OnEditInspectionBatch(params object[] val) {

            Result result = Result.Success;

            // With no arguments nothing opens and Success is returned; val[0] must be a boxed int,
            // or the cast below throws.
            if (val.Length > 0) {

                IPeriodicInspectionBatchConfigurationCollection batchConfigurations = (IPeriodicInspectionBatchConfigurationCollection)CompList.GetByID(m_BatchConfigurations);

                if (batchConfigurations != null) {

                    foreach(IPeriodicInspectionBatchConfiguration temp in batchConfigurations) {

                        // The first matching key wins, so val[0] = 7 opens the configuration whose
                        // key is 7; with no match, nothing opens and Success is returned.
                        if (temp.BatchConfigurationKey == (int)val[0]) {

                            result = CallChildApplet("Welririx.CDR.Use.UseInspectionBatchConfigEditApplet", new EventDelegate(InspectionBatchEditAppletClosed), temp);

                            break;
                        }
                    }
                }
            }

            return result;
        }

        public Result InspectionBatchEditAppletClosed(params object[] val)
        {
            Result result = Result.Success;

            // Refresh Datagrid on Parent Window
            GridState gridPermitFeeAssg = (GridState)GetControlValueContaining("gInspectionBatch");

            if (gridPermitFeeAssg != null)
            {
                // The grid is found by the text gInspectionBatch and refreshed so that edits made
                // in the child show up.
                gridPermitFeeAssg.Refresh(true);
            }
            
            return result;
        }

        #endregion Controls Events

    }
}
