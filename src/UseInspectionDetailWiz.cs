/*
 * Runs the wizard step that decides which page class an inspection detail type uses. InitView
 * copies the detail type's class name, description and key into state, picks an initial option,
 * and opens UseDetail1.aspx modally. InitialLoad puts that option back onto the rbaUseDetail1
 * control. OnNext then reads the option the user chose and either starts a child applet (create
 * wizard, page editor or page picker) or closes the modal view directly. The create and select
 * callbacks close the view with a "namespace.class" string and an option code. IsPageInUse and
 * OnNext read values that InitView saved, so InitView must run first.
 */
using System;
using System.Reflection; // for Assembly
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core.Business;
using Welririx.Core;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// This component was derived from ChildVisualApplet and cannot be used independently.
	/// </summary>
	public class UseInspectionDetailWiz : ChildVisualApplet
	{
		#region  Private Data
		/// <summary>
		/// Passed as the title argument to the create-page wizard.
		/// </summary>
		private const string m_CREATEPAGETITLE = "Create Inspection Detail Type Page";
		/// <summary>
		/// Passed as the title argument to the page editor when an existing class is edited.
		/// </summary>
		private const string m_EDITPAGETITLE = "Edit Inspection Detail Type Page";
	    /// <summary>
	    /// Default folder handed to the create-page wizard as its last argument.
	    /// </summary>
	    private const string m_DEFAULTPATH = "CDR/UseApplication/";
        /// <summary>
        /// Header of the message that IsPageInUse builds; each matching detail type adds two
        /// tab-separated lines after it.
        /// </summary>
        private const string m_INSPECTIONTYPEFOUND = "Page is used by: \r\n\r\n";
        private const string m_INSPECTIONTYPE = "Inspection Type";
        private const string m_DETAILTYPE = "Detail Type";
		#endregion

		#region  Constructor

		public UseInspectionDetailWiz() : base()
		{

		}

		#endregion

		/// <summary>
		/// Clears the four state keys that InitView saves, on top of the base class cleanup.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue("RadioBtnSetting");
			ClearStateValue("ClassName");
			ClearStateValue("Description");
			ClearStateValue("DetailTypeKey");
		}

		protected override Result InitialLoad()
		{
			Result result = Result.Success;

			// Restores the saved option ("1" or "2" from InitView) onto the radio control before
			// the base load runs.
			this.SetControlValue("rbaUseDetail1", (string)this.GetStateValue("RadioBtnSetting"));
			result = base.InitialLoad();
			return result;
		}

		/// <summary>
		/// val must be an IInspectionDetailType. Any exception is caught, shown and returned
		/// without opening the window.
		/// </summary>
		public Result InitView(object val)
		{
			Result result = Result.Success;

			try
			{
                // A val that is not an IInspectionDetailType throws here, and the catch below
                // turns that into an error Result.
                IInspectionDetailType oPeriod		= (IInspectionDetailType)val;
                string strClassName					= oPeriod.ClassName;
                string strDescription				= oPeriod.Description;

                int radioBtnSetting = 1;

                // A non-empty class name selects option 2 (edit) and an empty one leaves option 1
                // (create); for example, ClassName "" saves "1".
                if (strClassName.Length > 0)
                {
                    radioBtnSetting = 2;
                }

                this.SaveStateValue("RadioBtnSetting", radioBtnSetting.ToString());
                this.SaveStateValue("ClassName", strClassName);
                this.SaveStateValue("Description", strDescription);
                this.SaveStateValue("DetailTypeKey", oPeriod.InspectionDetailTypeKey);
				// The Result of opening the 320x236 modal page becomes the method's result.
				result = this.OpenModalWindow( this.PagePath+"/UseDetail1.aspx" ,320,236, "Inspection Details" );
			}
			catch (Exception ex)
			{
				//I have to handle this otherwise the rest of the mods won't show.
				OpenErrorBox(ex);
				result = new Result(1, ResultSeverity.Error, ex.Message, ex);
			}
			return result;
		}

        [Obsolete("CSR #90437, This process is no longer required, it's now handled by the AgencyUtils Applet.")]
		private Result RemoveAgencyPageExtension(string PageClass)
		{
            Result result = Result.Success;

			return result;
		}

        /// <summary>
        /// Returns true when a different detail type uses the same page class; the record being
        /// edited is excluded by key. A failed load or any exception also returns true, with the
        /// failure shown, so the page is kept.
        /// </summary>
        private bool IsPageInUse(string page)
        {
			bool result	         = false;
            Result resultOut     = Result.Success;

            string msg = "";

			try
			{
                // Unboxes the key that InitView saved, so this throws if InitView has not run.
                int inspectionDetailTypeKey  = (int)GetStateValue("DetailTypeKey");

                IInspectionDetailTypeCollection oDetailTypeCollection = (IInspectionDetailTypeCollection)NewComponent( "Welririx.CDR.Use.InspectionDetailTypeCollection" );
                resultOut = oDetailTypeCollection.Load();

                if ((resultOut.IsSuccess) && (oDetailTypeCollection != null))
                {
                    // The message starts with the header; the loop appends one entry for each
                    // other detail type that uses the page.
                    msg = m_INSPECTIONTYPEFOUND;

                    foreach (IInspectionDetailType detailTypeComp in oDetailTypeCollection)
                    {
                        // Matching is an exact, case-sensitive string comparison with the page
                        // class name.
                        if (detailTypeComp.ClassName == page)
                        {
                            // Make sure we don't trash the record we're currently editing
                            if (detailTypeComp.InspectionDetailTypeKey != inspectionDetailTypeKey)
                            {
                                // A match appends, for example, "Inspection Type:\tBLD" followed
                                // by "Detail Type:\t<description>".
                                msg += m_INSPECTIONTYPE + ":\t" + detailTypeComp.InspectionType.Code + "\r\n";
                                msg += m_DETAILTYPE + ":\t" + detailTypeComp.Description + "\r\n";
                                result = true;
                            }
                        }
                    }
                }
                else
                {
                    // A failed load cannot show that the page is free, so it is kept.
                    msg = resultOut.Description;
                    result = true;
                }

                // The message box appears only when the page is reported as in use, either because
                // of matches or because the load failed.
                if (result)
                {
                    OpenMessageBox(msg);
                }

			}
			catch (Exception ex)
			{
				//I have to handle this otherwise the rest of the mods won't show
				result = true;
				OpenErrorBox(ex);
			}

			return result;
        }

		public Result OnNext()
		{
			Result result = Result.Success;
			string strDefaultPath = m_DEFAULTPATH;
			// The selected option is read through the decorated control name; a value that is not
			// numeric makes int.Parse throw, and this method does not catch it.
			int radioBtn = int.Parse((string)GetControlValue( GetDecoratedName("rbaUseDetail1")));
			
			string strClassName		= (string)GetStateValue("ClassName");
			string strDescription   = (string)GetStateValue("Description");

			// Default close payload: empty first slot, code 1, empty third slot.
			object[] retOut = new object[]{"", 1, ""};
			
			switch (radioBtn)
			{
				case 1:
					// Starts the create-page wizard with its title, two component monikers and the
					// default path; DetailCreatePageClosed receives what it returns.
					result = this.CallChildApplet("Welririx.Core.AgencyUtils.CreateDetailPageWizard", new EventDelegate(DetailCreatePageClosed), new object[]{m_CREATEPAGETITLE, "Welririx.CDR.Use.InspectionDetail", "Welririx.CDR.Use.UseInspectionDetailsPopupApplet", strDefaultPath});
					break;

				case 2:
					// With no saved class name, option 2 does nothing and the method returns
					// Success with the view still open.
					if (strClassName.Length > 0)
					{
						result = this.CallChildApplet("Welririx.Content.Editor.PageEditorApplet", new EventDelegate(DetailEditPageClosed), new object[]{false, strClassName, m_EDITPAGETITLE, strDescription});
					}

					break;

				case 3:
					// Opens the page picker; SelectDetailPageClosed receives the chosen namespace
					// and class.
					result = this.CallChildApplet("Welririx.CDR.Use.UseInspectionDetailsPopupApplet", new EventDelegate(SelectDetailPageClosed) );
					break;

				case 4:
					// Option 4 also requires a saved class name; otherwise the view stays open.
					if (strClassName.Length > 0)
					{
                        retOut = new object[]{"", 1, ""};

                        // Determine whether this page is currently in use by any other Detail Types
                        if (!IsPageInUse(strClassName))
                        {
						    // Page not used elsewhere: closes with {"", 4, className}, for example
						    // {"", 4, "Welririx.CDR.Use.Foo"}.
						    retOut[1] = 4;
						    retOut[2] = strClassName;
                        }
                        else
                        {
                            // Page in use, or its use could not be checked: closes with
                            // {className, 1, ""}, keeping code 1.
                            retOut[0] = strClassName;
                        }

						this.CloseModalView(retOut);
					}

					break;
			}

			return result;
		}

        /// <summary>
        /// Edits from the page editor need no follow-up here, so the view stays open.
        /// </summary>
        public Result DetailEditPageClosed(params object[] val)
        {
            Result result = Result.Success;

            return result;
        }

		public Result SelectDetailPageClosed(params object[] val)
		{
			Result result = Result.Success;
			// Code 3 in the second slot marks a page picked from the existing list.
			object[] retVals = new object[]{"", 3};

			// Both the namespace and the class must be non-empty; otherwise the modal view stays
			// open.
			if (val.Length > 1 && val[0].ToString().Length > 0 && val[1].ToString().Length > 0)
			{
				// For example, {"Welririx.CDR.Use", "Foo"} becomes "Welririx.CDR.Use.Foo".
				retVals[0] = val[0].ToString() + "." + val[1].ToString();
				this.CloseModalView(retVals);
			}

			return result;
		}

		public Result DetailCreatePageClosed(params object[] val)
		{
			Result result = Result.Success;
			// Code 1 marks a newly created page; the rest matches SelectDetailPageClosed.
			object[] retVals = new object[]{"", 1};

			if (val.Length > 1 && val[0].ToString().Length > 0 && val[1].ToString().Length > 0)
			{
				retVals[0] = val[0].ToString() + "." + val[1].ToString();
				this.CloseModalView(retVals);
			}

			return result;
		}
	}
}
