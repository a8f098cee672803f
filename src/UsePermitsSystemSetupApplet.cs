/*
 * Loads and saves the permits system setup as a billing template setup record. InitView reads two
 * license flags into state and loads the record into the component list. It also stores in
 * SetupExists whether the record was found. InitialLoad then reads those values to set control
 * visibility and the property option default. A dropdown selection writes the chosen option back
 * to the record. Saving calls Add or Update depending on SetupExists and closes the view on
 * success.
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
    /// CDR Visual Applet class.
    /// </summary>
    public class UsePermitsSystemSetupApplet : VisualApplet {
        /// <summary>
        /// Component list key for the template setup; InitialLoad, save and option selection all
        /// dereference it without a null check, so it must be registered first.
        /// </summary>
        private const string m_TemplateSetup = "TemplateSetup";
        /// <summary>
        /// License name checked with HasPurchasedServerLicense to decide whether the auto confirm
        /// box is shown.
        /// </summary>
        private const string m_CDRBilling = "CDR Billing";

 
        /// <summary>
        /// Whether this site has CDR Billing
        /// </summary>
        protected bool HasCDRBilling {
            get {
                // The cast needs a stored bool, so this must not be read before InitView has saved
                // it.
                return (bool)GetStateValue("HasCDRBilling");
            }
            set {
                SaveStateValue("HasCDRBilling", value);
            }
        }


        /// <summary>
        /// Whether this site has an Asset option
        /// </summary>
        protected bool HasAsset
        {
            get
            {
                // Same rule as HasCDRBilling: InitView must save a value before this is read.
                return (bool)GetStateValue("HasAsset");
            }
            set
            {
                SaveStateValue("HasAsset", value);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UsePermitsSystemSetupApplet"/> class.
        /// </summary>
        public UsePermitsSystemSetupApplet() {

        }

        /// <summary>
        /// This doument function cleans all page values from the applet state
        /// </summary>
        protected override void CleanUpStateSettings() {
            base.CleanUpStateSettings();
            // Only SetupExists and HasAsset are cleared here, together with whatever the base
            // class clears.
            ClearStateValue("SetupExists");
            ClearStateValue("HasAsset");
        }

        /// <summary>
        /// Inits the view.
        /// </summary>
        /// <returns>A Result object.</returns>
        public override Result InitView() {
            Result result = Result.Success;
            
            try {

                //Determine if this site has Asset Management
                if (this.CurrentUser.HasLicense("Asset Management")) {

                    // The Asset Management license decides whether Asset can be chosen as a
                    // property option.
                    this.HasAsset = true;
                
                } else {

                    this.HasAsset = false;

                }

                //Determine if this site has CDR Billing
                this.HasCDRBilling = this.CurrentUser.HasPurchasedServerLicense(m_CDRBilling);

                //Create TemplateSetup component
                ITemplateSetup templateSetup = (ITemplateSetup)this.CompList.GetByID(m_TemplateSetup);

                // A component left over from an earlier run is cleared and reused rather than
                // replaced.
                if (templateSetup != null) {

                    templateSetup.Clear();

                } else {

                    templateSetup = (ITemplateSetup)ServerApplication.NewComponent("Welririx.CDR.TemplateSetup", null, this.CurrentUser);

                }

                if (templateSetup != null) {

                    // The Billing product family is assigned before LoadByKey is called.
                    templateSetup.CDRProductFamily = CDRProductFamily.Billing;
                    
                    result = templateSetup.LoadByKey();

                    // Only NoDataFound marks the setup as missing, so that save calls Add; any
                    // other outcome, including another failure, stores true and leads to Update.
                    if (result.IsNoDataFound) {

                        SaveStateValue("SetupExists", false);
                    
                    } else {

                        SaveStateValue("SetupExists", true);

                    }


                    CompList.Add(templateSetup, m_TemplateSetup);

                }
                
                //Let's set the view to the aspx page.
                result = this.SetViewPage(this.PagePath + "/UsePermitsSystemSetup.aspx");
                
            } catch (Exception err) {

                // After an exception the result keeps its last value.
                this.OpenErrorBox(err);

            }
            
            return result;
        }

        /// <summary>
        /// This initial load will be called once per Applet. It will
        /// NOT be called when returning from a CallChildApplet() or the
        /// OpenApplet() event.
        /// </summary>
        /// <returns> 
        /// Result object   
        /// </returns>
        protected override Result InitialLoad() {
            Result result = Result.Success;

            try {
                result = base.InitialLoad();

                if (result.IsSuccess) {
                    result = InitialLoadUsePermitsSystemSetup();
                }
            } catch (Exception err) {
                this.OpenErrorBox(err);
            }

            return result;
        }

        private Result InitialLoadUsePermitsSystemSetup() {

            Result result = Result.Success;

            try {

                ITemplateSetup templateSetup = (ITemplateSetup)this.CompList.GetByID(m_TemplateSetup);

                CheckBox ebAutoConfirm = this.FindControl<CheckBox>("ebAutoConfirm");

                if (ebAutoConfirm != null) {

                    // Auto confirm is shown only on sites without the CDR Billing license.
                    ebAutoConfirm.IsVisible = !this.HasCDRBilling;

                }


                DropDownBox dbPropertyOption = (DropDownBox)this.FindControl("dbPropertyOption");

                if (dbPropertyOption != null) {

                    if (!this.HasAsset) {

                        // On sites without the asset license, the Asset entry is removed from the
                        // dropdown by a page command, and the enable asset box is hidden.
                        result += Page.AddCommand(new CmdRemoveDropDownSelection("dbPropertyOption", "Asset"));

                        CheckBox cbEnableAsset = this.FindControl<CheckBox>("cbEnableAsset");
                        if (cbEnableAsset != null) cbEnableAsset.Visible = false;

                    }
                
                    // Maps the stored option to the dropdown text, so Parcel gives "Parcels";
                    // Asset is honoured only with the license, and anything else falls back to
                    // "Addresses".
                    if (templateSetup.PropertyOption == ApplicationSiteOption.Address) {

                        dbPropertyOption.DefaultValue = "Addresses";

                    } else if (templateSetup.PropertyOption == ApplicationSiteOption.Parcel) {

                        dbPropertyOption.DefaultValue = "Parcels";

                    } else if (templateSetup.PropertyOption == ApplicationSiteOption.Property) {

                        dbPropertyOption.DefaultValue = "Properties";

                    } else if (this.HasAsset && templateSetup.PropertyOption == ApplicationSiteOption.Asset) {

                        dbPropertyOption.DefaultValue = "Assets";
                        // With Asset already chosen, the enable asset box is disabled; this result
                        // replaces the accumulated one.
                        result = this.EnableControl("cbEnableAsset", false);

                    } else {
                    
                        dbPropertyOption.DefaultValue = "Addresses";
                    }
                }

            } catch (Exception err) {

                this.OpenErrorBox(err);
            }
            
            return result;
        }

        /// <summary>
        /// Sets the default values.
        /// </summary>
        /// <returns>A Result object.</returns>
        protected override Result SetDefaultValues() {
            Result result = Result.Success;
            
            try {
                result = base.SetDefaultValues();
                
                if (result.IsSuccess) {
                    //Create TemplateSetup component
                    if (this.CompList.GetByID(m_TemplateSetup) == null) {
                        
                        // Runs only when InitView has not registered a component; the new setup is
                        // not loaded, so it keeps its default values.
                        ITemplateSetup templateSetup = (ITemplateSetup)ServerApplication.NewComponent("Welririx.CDR.TemplateSetup", null, this.CurrentUser);

                        if (templateSetup != null) {

                            this.CompList.Add(templateSetup, m_TemplateSetup);

                        }
                    }
                }
            } catch (Exception err) {
                
                this.OpenErrorBox(err);
            }
            
            return result;
        }

        #region Controls Events

        /// <summary>
        /// Called when the permits setup is saved.
        /// </summary>
        /// <returns>A Result object.</returns>
        public Result OnPermitsSetupSave() {
            Result result = Result.Success;

            //Insert / Update Permits System Setup
            result = this.ValidateChildApplets();
            
            // Child applets must pass with both success and a severity below Error before the page
            // controls are checked.
            if (result.IsSuccess && result.Severity != ResultSeverity.Error) {
                
                if (this.ValidatePageControls()) {
                    ITemplateSetup templateSetup = (ITemplateSetup)this.CompList.GetByID(m_TemplateSetup);
                    
                    // The flag set by InitView picks Update for an existing record and Add for a
                    // new one.
                    if ((bool)this.GetStateValue("SetupExists")) {
                        result = templateSetup.Update();
                    } else {
                        result = templateSetup.Add();
                    }

                    if (result.IsSuccess) {

                        // The view closes only after a successful write; on failure it stays open
                        // and the result is returned.
                        this.CloseView();
                    
                    }
                }
            }
            
            return result;
        }


        /// <summary>
        /// Called when a property option is selected.
        /// </summary>
        /// <returns>A Result object.</returns>
        public Result OnPropertyOptionSelect() {
            Result result = Result.Success;
            
            // Every option except Assets leaves the enable asset box enabled.
            bool enableAsset = true;

            ITemplateSetup templateSetup = (ITemplateSetup)this.CompList.GetByID(m_TemplateSetup);

            // Compares the value of the control that raised the event with the dropdown texts; an
            // unknown value leaves PropertyOption unchanged but still enables the box.
            if (GetControlValue(this.VContext.SourceID).ToString() == "Addresses") {

                templateSetup.PropertyOption = ApplicationSiteOption.Address;

            } else if (GetControlValue(this.VContext.SourceID).ToString() == "Parcels") {

                templateSetup.PropertyOption = ApplicationSiteOption.Parcel;

            } else if (GetControlValue(this.VContext.SourceID).ToString() == "Properties") {

                templateSetup.PropertyOption = ApplicationSiteOption.Property;

            } else if (GetControlValue(this.VContext.SourceID).ToString() == "Assets") {

                templateSetup.PropertyOption = ApplicationSiteOption.Asset;

                enableAsset = false;
                // Choosing Assets checks the enable asset box, and the step below then disables
                // it, so it stays checked and locked.
                result = this.SetControlValue("cbEnableAsset", true);
            
            }

            // If setting the checkbox value failed, the enable step is skipped and that failure is
            // returned.
            if (result.IsSuccess) {

                result = this.EnableControl("cbEnableAsset", enableAsset);

            }


            return result;
        }

        #endregion Controls Events

    }
}
