/*
 * Runs a popup search over status codes linked to one application type, keyed by a "UseTypeKey"
 * state value. InitView(bool, int) registers a process-state component under the ID
 * "UseTypeProcessStates" and saves the key. InitialLoad then points that component at the key and
 * loads it. PerformSearch reads the same key to restrict results. CleanUpStateSettings clears it
 * afterwards.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.CDR;
using Welririx.UI.Web;
using Welririx.Search;

namespace Welririx.CDR.Use
{
	public class UseStatusCodePopupApplet : SearchApplet
	{
		public UseStatusCodePopupApplet()
		{
        }

		/// <summary>
		/// Key scoped to this applet instance, formed as the instance id plus "_APPLTYPEKEY".
		/// </summary>
		protected string SessionApplTypeKey
		{
			get { return this.VContext.InstanceId + "_APPLTYPEKEY"; }
		}

        public override Result InitView()
        {
            return base.InitView(true, this.PagePath + "/UseStatusCodePopup.ascx");
        }

        /// <summary>
        /// Allows the applet to have code to initiate some processes upon initial load of the applet, supporting async processing.
        /// </summary>
        /// <returns>A Result object indicating the success of the applet initialization.</returns>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            result += base.InitialLoad();

            // Resets the result so only the base load's success decides whether the process states
            // get loaded.
            if (result.IsSuccess)
            {
                result = Result.Success;
                int nUseApplTypeKey = Converter.CastToInt(this.GetStateValue("UseTypeKey"));
                // This component exists only if InitView(bool modal) added it, so the null check
                // covers applets opened through other InitView overloads.
                IApplicationProcessState usetypeprocessstates = (IApplicationProcessState)this.CompList.GetByID("UseTypeProcessStates");
                if (usetypeprocessstates != null)
                {
                    usetypeprocessstates.ApplicationType.ApplicationTypeKey = nUseApplTypeKey;
                    usetypeprocessstates.LoadByKey();
                }
            }

            return result;
        }

        public Result InitView(bool modal)
        {
            // Add the process, this will not be loaded if InitialLoad
            // is false, or after a search on initial view if InitialLoad
            // is true
            IApplicationProcessState oApplProcessState = (IApplicationProcessState)ServerApplication.NewComponent("Welririx.CDR.Use.ApplicationProcessState", null, this.CurrentUser);
            if (oApplProcessState != null)
            {
                this.CompList.Add(oApplProcessState, "UseTypeProcessStates");
            }

            return base.InitView(modal, true, this.PagePath + @"/UseStatusCodePopup.ascx");
        }

		/// <summary>
		/// Saves the key after the view is built; InitialLoad and PerformSearch both read it later
		/// from state.
		/// </summary>
		public Result InitView(bool modal, int nUseApplTypeKey)
		{
			Result result = this.InitView(modal);

			// Save the applicationtype key
			this.SaveStateValue("UseTypeKey", nUseApplTypeKey);

			return result;
        }

        protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            Result result = Result.Success;
            // The key saved by InitView(bool, int); every search filters on it.
            int nAppTypeKey = Converter.CastToInt(this.GetStateValue("UseTypeKey"));

            if (wheres == null)
            {
                wheres = new DBOperativeCollection();
            }
            else if (wheres.Count > 0)
            {
                string pattern = (string)wheres[0].Value;
                wheres.RemoveAt(0);

                wheres.Add(new IDOperativeByCommonID("CDR.Use", "StatusCodeLink.StatusCode.Code", ComparisonOperator.IsLike, pattern));
            }
            
            if (wheres != null)
            {
                string dset = "CDR.Use";
                string sApplicationType = "StatusCodeLink";

                // only search status codes of the application type that are effective today
                wheres.Add(new IDOperativeByCommonID(dset, sApplicationType + ".UseTypeKey.ApplicationTypeKey", ComparisonOperator.Equals, nAppTypeKey));

                // With no checkbox found, the date filter still applies, so searches default to
                // currently effective codes.
                string sEffBox = this.GetDecoratedName("cbEffectiveOnly");
                if (sEffBox == null || (bool)this.GetControlValue(sEffBox))
                {
                    // Each date pair is nested as an OR group, so a missing date counts as
                    // unbounded. A code that expires today is excluded, since the expiry must be
                    // strictly after today.
                    DBOperativeCollection oEff = new DBOperativeCollection();
                    oEff.Add(new IDOperativeByCommonID(dset, sApplicationType + ".StatusCode.EffectiveDate", ComparisonOperator.IsNull, "null"));
                    oEff.Add(new IDOperativeByCommonID(dset, sApplicationType + ".StatusCode.EffectiveDate", ComparisonOperator.LessThanOrEquals, ServerApplication.GetDateToday()));
                    wheres.Add(new IDOpNestCollection(oEff, Concatinator.Or, Concatinator.None));

                    DBOperativeCollection oExp = new DBOperativeCollection();
                    oExp.Add(new IDOperativeByCommonID(dset, sApplicationType + ".StatusCode.ExpireDate", ComparisonOperator.IsNull, "null"));
                    oExp.Add(new IDOperativeByCommonID(dset, sApplicationType + ".StatusCode.ExpireDate", ComparisonOperator.GreaterThan, ServerApplication.GetDateToday()));
                    wheres.Add(new IDOpNestCollection(oExp, Concatinator.Or, Concatinator.None));
                }

                result = base.PerformSearch(wheres, substitute);
            }

            return result;
        }


        /// <summary>
        /// Clears both keys this applet writes to state, so a reopened popup does not reuse the
        /// previous application type.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            this.ClearStateValue("UseTypeKey");
            this.ClearStateValue("InitLoad");
        }
	}
}
