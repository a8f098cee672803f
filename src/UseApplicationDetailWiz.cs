using System;
using System.IO;
using System.Web;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;


namespace Welririx.CDR.Use
{
	//============================================================
	/// <summary>
	/// Wizard applet for the page of an Application Detail Type.
	/// 
	/// The user chooses to create a new page, edit the current page,
	/// select an existing page or remove the current page. The result is 
	/// passed back to the parent applet by closing the modal view.
	/// </summary>
	//============================================================
	public class UseApplicationDetailWiz : Welririx.UI.Web.ChildVisualApplet 
	{
		private const string m_CREATEPAGETITLE = "Create Application Detail Type Page";
		private const string m_EDITPAGETITLE = "Edit Application Detail Type Page";
		private const string m_DEFAULTPATH = "CDR/UseApplication/";
		private const string m_APPLICATIONTYPEFOUND = "Page is used by: \r\n\r\n";
		private const string m_APPLICATIONTYPE = "Application Type";
		private const string m_DETAILTYPE = "Detail Type";
		public UseApplicationDetailWiz():base()
		{
		}

		protected override Welririx.Core.Result InitialLoad()
		{
			Welririx.Core.Result myResult = Welririx.Core.Result.Success;
			//Initializes the Radio Button Group:
			SetControlValue("rbaUseDetail1", (string)GetStateValue("RadioBtnSetting"));
			myResult = base.InitialLoad();
			return myResult;
		}


		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			this.ClearStateValue("RadioBtnSetting");
			this.ClearStateValue("ClassName");
			this.ClearStateValue("Description");
			this.ClearStateValue("DetailTypeKey");
		}
		//============================================================
		/// <summary>
		///		This is the real beginning of this applet. Saves the class name,
		///		description and key of the given detail type, then opens
		///		the first page.
		/// </summary>
		/// <returns>Result</returns>
		//============================================================
		public Result InitView(object val)
		{
			Result myResult = Result.Success;
			IApplicationDetailType detailType;

			try
			{
				detailType =(IApplicationDetailType) val;

				string strPath = detailType.ClassName;
				string strDesc = detailType.Description;

				int nStatus=1;

				// A detail type that already has a page defaults to "Edit Selected"; one without a
				// page defaults to "Add".
				if(strPath.Length>0)
					nStatus = 2;

				SaveStateValue("RadioBtnSetting", nStatus.ToString());
				SaveStateValue("ClassName", strPath);
				SaveStateValue("Description", strDesc);
				SaveStateValue("DetailTypeKey", detailType.ApplicationDetailTypeKey);
				myResult = OpenModalWindow(this.PagePath + "/UseDetail1.aspx", 320, 236, "Application Details");


			}
			catch(Exception ex)
			{
				OpenErrorBox(ex);
				myResult = new Result(1, ResultSeverity.Error, ex.Message, ex);
			}
			return myResult;
		}

		private bool IsPageInUse(string page)
		{
			bool bInUse = false;
			Result myResult = Result.Success;
			string message = "";

			try
			{
				// Throws if InitView never stored a key. The error is shown and the page is
				// reported as in use, so it is kept.
				int nKey = (int)this.GetStateValue("DetailTypeKey");

				IApplicationDetailTypeCollection detailTypes = (IApplicationDetailTypeCollection)NewComponent("Welririx.CDR.Use.ApplicationDetailTypeCollection");
				myResult = detailTypes.Load();
				if(myResult.IsSuccess && detailTypes != null)
				{
					message = m_APPLICATIONTYPEFOUND;
					foreach(IApplicationDetailType myAppl in detailTypes)
					{
						// Skips the detail type being edited, so that only other types sharing the
						// page count as uses.
						if(myAppl.ClassName == page && myAppl.ApplicationDetailTypeKey != nKey)
						{
							message = message + m_APPLICATIONTYPE + ":\t" + myAppl.ApplicationType.ApplicationType + "\r\n";
							message = message + m_DETAILTYPE + ":\t" + myAppl.Description + "\r\n";
							bInUse = true;
						}
					}
				}
				else
				{
					// A failed load cannot show that the page is free, so it is kept.
					message = myResult.Description;
					bInUse = true;
				}

				if(bInUse)
				{
					OpenMessageBox(message);
				}
			}
			catch(Exception ex)
			{
				bInUse = true;
				OpenErrorBox(ex);
			}
			return bInUse;
		}

		//============================================================
		/// <summary>
		/// OnNext
		/// 
		/// This is the navigation button or tab has been clicked.  Takes the appropriate action.
		/// </summary>
		/// <returns>Result</returns>
		//============================================================
		public Result OnNext()
		{
			Welririx.Core.Result myResult = Result.Success;

			// files relative to the common directory for page extensions within an agency install.
			string strAgencyPageDefaultPath = m_DEFAULTPATH;

			// Radio values 1 to 4 map to the cases below. Any other value does nothing.
			int selValue = int.Parse((string)GetControlValue(GetDecoratedName("rbaUseDetail1")));
			string strPath = (string)GetStateValue("ClassName");
			string strDesc = (string)GetStateValue("Description");

			object[] myOutput;

			switch (selValue)
			{
				case 1:	//Add A New Detail Type Page
					myResult = CallChildApplet(
						"Welririx.Core.AgencyUtils.CreateDetailPageWizard",
						new EventDelegate(DetailCreatePageClosed), 
						new object[] {
										  m_CREATEPAGETITLE,
										  "Welririx.CDR.Use.ApplicationDetail",
										  "Welririx.CDR.Use.UseApplicationDetailsPopupApplet",
										  strAgencyPageDefaultPath
									  } );
					break;

				case 2: //Edit Selected 
					if(strPath.Length != 0)
						myResult = CallChildApplet(
							"Welririx.Content.Editor.PageEditorApplet",
							new EventDelegate(DetailEditPageClosed),
							false,
							strPath,
							m_EDITPAGETITLE,
							strDesc);
					break;

				case 3: //Select Existing
					myResult = CallChildApplet(
						"Welririx.CDR.Use.UseApplicationDetailsPopupApplet",
						new EventDelegate(SelectDetailPageClosed));
					break;

				case 4:	//Remove Selected
					if(strPath.Length != 0)
					{
							// close this wizard
							myOutput = new object [] {   ""	//0, PackageCls
													, 1		//1, Move to Next
													, ""	//2, PackageMethod
													};
							if (!IsPageInUse(strPath))
							{
								myOutput[1] = 4;
								myOutput[2] = strPath;
							}
							else
							{
								// A shared page is returned in slot 0 with action 1, so the link
								// is kept and the file is not removed.
								myOutput[0] = strPath;
							}
							
							CloseModalView(myOutput);
					}
					break;
			}	//switch...

			return myResult;
		}

		//==========================================
		//
		// Methods Delegation - Required for the Welririx Remote Component
		//    Application to work with this wizard.
		//
		//==========================================

		/// <summary>
		/// DetailEditPageClosed
		/// 
		/// After the Detail Type Page Editor has been launched and then completes 
		/// you will then be returned to the application
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public Result DetailEditPageClosed(params object[] val)
		{
			Welririx.Core.Result myResult = Result.Success;
			return myResult;
		}

		//============================================================
		/// <summary>
		/// SelectDetailPageClosed
		/// 
		/// After the Detail Type Page Selector has been launched and completes 
		/// you will then be returned to the application
		/// </summary>
		/// <param name="val">Full PackageCls Path</param>
		/// <returns>Result</returns>
		//============================================================
		public Result SelectDetailPageClosed(params object[] val)
		{
			Welririx.Core.Result myResult = Result.Success;
			// Action 3 marks a selected existing page. The reply joins class and method back into
			// a single "Class.Method" name.
			object[] myOutput= new object[]{"",3};

			// If the selector returns an empty class or method, nothing is closed and the wizard
			// stays open.
			if(val.Length>1 && val[0].ToString().Length>0 && val[1].ToString().Length>0)
			{
				myOutput[0] = val[0].ToString() + "." + val[1].ToString();

				CloseModalView(myOutput);
			}
			return myResult;
		}

		/// <summary>
		/// DetailCreatePageClosed
		/// 
		/// After the Detail Type Page Wizard has been launched and then completes 
		/// you will then be returned to the application
		/// </summary>
		/// <param name="val">Class Name</param>
		/// <returns>Result</returns>
		public Result DetailCreatePageClosed(params object[] val)
		{
			Welririx.Core.Result myResult = Result.Success;
			// Action 1 is used for a newly created page, and the reply uses the same
			// "Class.Method" joining as selection.
			object[] myOutput= new object[]{"", 1};

			if(val.Length > 1 && val[0].ToString().Length > 0 && val[1].ToString().Length>0)
			{
				myOutput[0] = val[0].ToString() + "." + val[1].ToString();

				CloseModalView(myOutput);
			}
			return myResult;
		}

	}// end of the class
}// end of the namespace
