using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Security;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Child applet that edits one detail page of an application type and creates its access group
	/// on first save. The component list holds the detail-type collection and the detail type under
	/// fixed IDs, and most handlers quietly do nothing when either is missing.
	/// </summary>
	public class UseApplicationDetailApplet : ChildVisualApplet
	{
		private const string m_PROCESSMANAGER_TREE_ID = "trProcessManagerTree";
		private const string m_CREATEPAGETITLE = "Create Application Type Detail Page";
		private const string m_EDITPAGETITLE = "Edit Application Type Detail Page";
		private const string m_UseDetail = "Detail";
		private const string m_UseDetails = "Details";
		private const string m_DEFAULTPATH = "CDR/UseApplication/";
		private const string DetailPageEditBoxID = "ClassName";
		/// <summary>
		/// Session key for the control that opened a popup. Prefixing it with the instance ID keeps
		/// two open applets from reading each other's popup source.
		/// </summary>
		protected string SessionPopupSource { get { return VContext.InstanceId + "_SOURCE"; } }

        /// <summary>
        /// Is the current detail page for a workflow milestone 
        /// </summary>
		protected bool IsMileStone
		{
			get
			{
                // A missing state value counts as false, so the property can be read before
                // InitView has stored it.
                return ((GetStateValue("IsMileStone") != null) && ((bool)GetStateValue("IsMileStone")));
			}
			set
			{
				SaveStateValue("IsMileStone", value);
			}
		}
		private const string m_DETAILTYPECOLLECTION_ID = "ApplicationDetailTypes";
		private const string m_DETAILTYPE_ID = "ApplicationDetailType";
		private const string m_IsNew = "IsNew";
		private const string m_CLASSNAME = "ClassName";

		#region State Settings

		protected override Result RetrieveStateSettings()
		{
			Result res = base.RetrieveStateSettings();
			return res;
		}

		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings (final);
		}

		/// <summary>
		/// These keys are cleared so that a later use of the applet does not inherit the page,
		/// delete flag, add mode or class name from the previous detail.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings ();
			//Remove booleans from view state
			ClearStateValue("CurrentPage");
			ClearStateValue("IsPageDeleted");
			ClearStateValue(m_IsNew);
			ClearStateValue(m_CLASSNAME);
		}

		protected override Result SetDefaultValues()
		{
			Result res = Result.Success;
			try
			{
				res = base.SetDefaultValues();
				// The list is emptied before the blank detail is added, so only this one component
				// is present after defaults are set.
				if (CompList != null) CompList.Clear();
				IApplicationDetail ApplicationDetail = (IApplicationDetail) ServerApplication.NewComponent("Welririx.CDR.Use.ApplicationDetail", null, CurrentUser);
				if (ApplicationDetail != null) CompList.Add(ApplicationDetail, m_UseDetail);
			}	
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			return res;
		}

        /// <summary>
        /// The parameter value is passed straight to the disable command, so true disables the Save
        /// button even though the parameter is named Enable.
        /// </summary>
        private void DisableSaveButton(bool Enable)
        {
            System.Web.UI.Page detailPage = (System.Web.UI.Page)GetStateValue("ApplicationDetailsPage");
            if (detailPage != null && detailPage.Controls.Count > 0)
            {
                NavigationBar nb = null;
                System.Web.UI.HtmlControls.HtmlForm myForm = null;
                // Only the first HtmlForm directly under the page is searched. A form nested
                // deeper is not found and nothing happens.
                foreach (System.Web.UI.Control c in detailPage.Controls)
                {
                    myForm = c as System.Web.UI.HtmlControls.HtmlForm;
                    if (myForm != null) break;
                }
                if (myForm != null)
                {
                    nb = findNavBar(myForm);

                    if (nb != null)
                    {
                        Button bSave = null;
                        // If no Save button exists, bSave stays null and reading bSave.ID below
                        // throws.
                        foreach (Button b in nb.Items)
                        {
                            if (b.PredefinedType == Button.PredefinedButtons.Save)
                            {
                                bSave = b;
                                break;
                            }
                        }
                        Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetInternalButtonDisabled("nbDetail", bSave.ID, Enable));
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search that returns the first NavigationBar in tree order.
        /// </summary>
        private NavigationBar findNavBar(System.Web.UI.Control cont)
        {
            if (cont is NavigationBar)
            {
                return cont as NavigationBar;
            }
            if (cont.HasControls())
            {
                for (int i = 0; i < cont.Controls.Count; ++i)
                {
                    NavigationBar res = findNavBar(cont.Controls[i]);
                    if (res != null) return res;
                }
            }
            return null;
        }

		#endregion State Settings

		/// <summary>
		/// To manage detail page of an application type
		/// </summary>
		/// <param name="vals">ApplicationDetailTypeCollection object, ApplicationDetailType object , String Groupname and record selected or record empty</param>
		public Result InitView(object vals,bool isMileStone)
		{
			Result res = Result.Success;
			
			SaveStateValue("IsPageDeleted", false);
			// The add-on page is recorded as the current page even when the bool opens
			// UseApplicationDetails.aspx instead.
			SaveStateValue("CurrentPage","UseApplicationDetailsAddOn.aspx");
			try
			{
				if (((ArrayList)vals).Count==4)
				{
					IApplicationDetailTypeCollection applDetailTypes = (IApplicationDetailTypeCollection)((ArrayList)vals)[0];
					IApplicationDetailType applDetailType = (IApplicationDetailType)((ArrayList)vals)[1];
					CompList.Add(applDetailTypes,m_DETAILTYPECOLLECTION_ID);
					CompList.Add(applDetailType,m_DETAILTYPE_ID);
					//Check if it is a add state
					if((string)((ArrayList)vals)[2]=="Add") SaveStateValue(m_IsNew,true);
					else SaveStateValue(m_IsNew,false);

					IsMileStone = isMileStone ? true : false;
	
					if((bool)((ArrayList)vals)[3])
					{
						res = OpenModalWindow(PagePath + "/UseApplicationDetails.aspx", 740, 326, "Application Details");
					}
					else
					{
						res = OpenModalWindow(PagePath + "/UseApplicationDetailsAddOn.aspx", 740, 326, "Application Details");
					}
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			
			return res;
		}

		#region Initial Load Functions

		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			result = base.InitialLoad();
			if (result.IsSuccess)
			{
                    object stateValue = GetStateValue("CurrentPage");
                    if (stateValue is string)
                    {
                        string curPage = (string)GetStateValue("CurrentPage");

                        //Check which add on's initial load is required
                        if (curPage.CompareTo("UseApplicationDetailAccessGroup.aspx") == 0)
                        {
                            result = InitialLoadAccessGroup();
                        }
                    }

				//Disable the addon
				DisableAddOn();
			}
			return result;
		}

		private Result DisableAddOn()
		{
			Result result = Result.Success;
			// A milestone detail has its process state fixed, so the edit box is locked.
			if(IsMileStone)
			{
				EditBox eb = (EditBox)FindControl("ebProcessState");
				//Disable edit control
				if (eb != null) eb.Enabled = false;
			}
			return result;
		}

		//Enable the modal option
		private Result InitialLoadAccessGroup()
		{
			Result result=Result.Success;
			// Makes the access-group page's actions run against the modal window.
			PerformToWindow=true;
			return result;

		}
		#endregion Initial Load Functions

		#region OnFunctions

		public Result OnTest()
		{
			Result result = Result.Success;
			result=CallChildApplet ("Welririx.CDR.Use.UseApplicationDetailsPopupApplet") ;
			return result;
		}

		public void OnPage()
		{
            IApplicationDetailType detail = (IApplicationDetailType)CompList.GetByID(m_DETAILTYPE_ID);
            CallChildApplet("Welririx.CDR.Use.UseApplicationDetailWiz", new EventDelegate(ApplicationDetailWizardClosed), detail);
		}

		public Result ApplicationDetailWizardClosed(params object[] val)
		{
			Result result = Result.Success;

			// val[0] holds the class name and val[1] the action code. When the code is 4, the
			// delete case, val[2] holds the removed class name, which is kept for the save step.
			if (val != null && val.Length > 1)
			{
				IApplicationDetailType detail = (IApplicationDetailType)CompList.GetByID(m_DETAILTYPE_ID);
				if (detail != null)
				{
					if ((int)val[1] == 4)//Delete
					{
						SaveStateValue("IsPageDeleted", true);
						SaveStateValue("ClassName", (string)val[2]);
					}

					detail.ClassName = (string)val[0];
				}				
			}
			return result;
		}

		public void OnRecordResultCancel()
		{
			// The edited detail type is the Process Manager's list item: it goes back to its stored values
			if(!(bool)GetStateValue(m_IsNew)) ((IApplicationDetailType)CompList.GetByID(m_DETAILTYPE_ID)).LoadByKey();
			//Clear all the components
			CompList.Clear();

			// Throws if InitView never stored the add flag, because the null state value is
			// unboxed to bool.
			if((bool)GetStateValue(m_IsNew)) 
			{
				CloseModalView();
			}
			else CloseView();
		}
		#region OnPopup event section

		public Result ProcessStatePopup()
		{
			Result result = Result.Success;
			object[] args = new object[2];
			// Popup arguments: a single-select flag, then the application type so the popup lists
			// only that type's process states. args[1] stays null if the collection is missing.
			args[0] = true;//single select
			//Validate the milestone
			IApplicationDetailTypeCollection detailTypes = (IApplicationDetailTypeCollection)CompList.GetByID(m_DETAILTYPECOLLECTION_ID);

			if (detailTypes != null)
				args[1] = detailTypes.ApplicationType;

			//CSR 90510 - Load the ProccessState in popup based on
			// the application type of AppMiletsonePopup
			VContext.Session [SessionPopupSource] = VContext.SourceID;
			result = CallChildApplet("Welririx.CDR.Use.UseProcessStatePopupApplet", new EventDelegate(DetailsAddOnPopupClosed),args);
			return result;	
		
		}

		[Obsolete("CSR #90437, This process is no longer required, it's now handled by the AgencyUtils Applet." )]
		private Result RemoveAgencyPageExtension(string PageClass)
		{
			Result result = Result.Success;
			return result;

		}


		public Result DetailsAddOnPopupClosed(params object[] info)
		{
			if ((info != null) && (info.Length > 0) && (info[0] is GridState)  && VContext.Session[SessionPopupSource] != null)
			{
				string controlID = (string)VContext.Session [SessionPopupSource];
				// The session entry is removed once it is read, so a stray second close does not
				// write to the same control again.
				VContext.Session.Remove(SessionPopupSource);

				GridState state = info[0] as GridState;
				if (state.SelectedKey != null) return SetControlValue(controlID, Converter.CastToString(state.SelectedKey));
			}
			return Result.Success;
		}
		/// <summary>
		/// CSR90510, CalcPopup for conditions
		/// </summary>
		public Result DetailConditionFormulaPopupClosed(params object[] val)
		{
			string controlID="";
			IApplicationDetailType detailType = (IApplicationDetailType)CompList.GetByID(m_DETAILTYPE_ID);
			// The source entry is cleared whether or not a row was picked, so a cancelled popup
			// leaves no stale entry behind.
			if (VContext.Session [SessionPopupSource] != null) 
			{ 
				controlID = (string)VContext.Session [SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource); 
			}
			if ((val != null) && (val.Length > 0) && (val[0] is GridState) )
			{
				GridState state = val[0] as GridState;
				if (state != null && state.SelectedKey != null)
				{
					// Throws FormatException if the selected key is not an integer. Keys of 1 or
					// less are not stored as the handler key, though the display name is still
					// written.
					int key = Int32.Parse(state.SelectedKey.ToString());
					if (key>1 && detailType!=null) detailType.AddOnConditionFormula.HandlerKey=key;
                    if (controlID != null)
                    {
                        return SetControlValue(controlID, state.SelectedRows[0].Cells["dispName"].Value.ToString());
                    }
				}
            }
			return Result.Success;
		}

		/// <summary>
		/// CSR90510, CalcPopup for conditions
		/// </summary>
		public Result OnDetailConditionFormulaPopup()
		{
			Result result = Result.Success;
			VContext.Session [SessionPopupSource] = VContext.SourceID;
			// The array is passed unchanged to the formula popup applet. Its items are kept in
			// this order.
			result = CallChildApplet("Welririx.CDR.Use.UseFeeSetupCalcIDPopupApplet", 
									new EventDelegate(DetailConditionFormulaPopupClosed), 
									new object[] 
									{true,"Welririx.CDR.Use.UseApplication", "AddOnCondition", -1, "Formula Popup", 6817, 6818, 6819 });
			return result;
		}
		#endregion
		#region SaveDetail Type

		public Result OnSaveDetailType()
		{
			Result result = Result.Success;

            //CSR# 90331, if Convertor is added for the processState, we need to validate
            //by AppType of converter, So checking for that and do the required setup
            IApplicationDetailType detailType = (IApplicationDetailType)CompList.GetByID(m_DETAILTYPE_ID);
            if (detailType != null)
            {
                // Throws if the control value is null. A non-empty process state ties the state's
                // application type to this detail's type.
                if (GetControlValue("ebProcessState").ToString().Length > 0)
                {
                    //Set the AppType of Converter
                    detailType.AddOnProcessState.ApplicationType.ApplicationTypeKey =
                        detailType.ApplicationType.ApplicationTypeKey;
                }
                //For now It is working only process State, later this can be extended for 
                // for other Condition lists, So it is not feasible to default
                // to 10, because it will fail for other fields
                else if (detailType.AddOnProcessState.ProcessStateKey > 1)
                {
                    detailType.AddOnProcessState.ProcessStateKey = 1;
                    detailType.AddOnProcessState.ApplicationType.ApplicationTypeKey = 1;
                }
            }
            //End of 90331

			if (ValidatePageControls())
			{
				// A new detail is not written here. It is added only after its access group is
				// created in OnSaveDetailAccessGroup.
				if((bool)GetStateValue(m_IsNew))
				{
					CloseModalView("GetDetailTypeAccessGroupName", false);
				}
				else
				{
					//Update the Details DetailType		
					
					if (detailType != null)
					{
						try
						{
							//CSR #90510, for loading up the Condition Formula Control when selected from Calclator Popup
							//to call the PopUp the HandlerDisplayname of the AddOnCond must be set

							string condFormula = (string)(GetControlValue("ebConditionFormula"));
							detailType.AddOnConditionFormula.HandlerDisplayName =condFormula;
							if (condFormula.Length == 0){
							detailType.AddOnConditionFormula.Clear();}
							else{
							detailType.AddOnConditionFormula.LoadByID();}


							string processState = (string)GetControlValue("ebProcessState");
							detailType.AddOnProcessState.Code = processState;

                            //CSR #90331, If processState is null it should be set to Code 1
                            //Also if not nul convertor must be looked up via LoadByID
							if (processState.Length == 0)
                            {
                                detailType.AddOnProcessState.Clear();
                                detailType.AddOnProcessState.PrimaryKey = 1;
                            }
							else
								detailType.AddOnProcessState.LoadByID();
							detailType.BeginTransaction();
							result = detailType.Update();
							if (result.IsSuccess)
							{
								detailType.CommitTransaction();
                                //CSR #90437, Modified the ui to remove item from welcome NVPs when clicked clear
                                //so in newly created and also existing ones when clear is clicked and selected dlg path is null
                                //the page extension must be removed from Agency Account Sel_Dlg
                                string pageClass = (string)GetControlValue(m_CLASSNAME);
                                // Page-extension cleanup runs only when the class box is empty and
                                // the wizard reported a delete. The class name saved by that
                                // delete is passed on.
                                if (pageClass.Length == 0 && (bool)GetStateValue("IsPageDeleted"))
                                {
                                    RemoveAgencyPageExtension((string)GetStateValue(m_CLASSNAME));
                                }
							}
							else
							{
								detailType.RollBackTransaction();
								// The refused values are not kept in the Process Manager's list item
								detailType.LoadByKey();
							}

							// An access ID of 1 or less means the existing detail has no access
							// group yet, so the access-group dialog opens after the update.
							if (detailType.AccessItem.AccessId <= 1)
							{
								//New AccessGroup needs to be added
								result+=CloseModalView("GetDetailTypeAccessGroupName",false);
							}
							else result+=CloseModalView();
						}
						catch(Exception e)
						{
							OpenErrorBox(e);
						}
					
					}
				}
			}

			return result;
		}

		#endregion

		#region AccessGroup
		public Result GetDetailTypeAccessGroupName()
		{
			Result result = Result.Success;
			IApplicationDetailType applDetailType = (IApplicationDetailType)CompList.GetByID(m_DETAILTYPE_ID);
			if (applDetailType != null)
			{
				// The description is cut to the access-name column length. For example, a
				// 60-character description with a 50-character column gives the first 50
				// characters.
				if (applDetailType.Description.Length > applDetailType.AccessItem.AccessNameColumnLength)
					applDetailType.AccessItem.AccessName= applDetailType.Description.Substring(0, applDetailType.AccessItem.AccessNameColumnLength);
				else
					applDetailType.AccessItem.AccessName = applDetailType.Description;

				SaveStateValue("CurrentPage", "UseApplicationDetailAccessGroup.aspx");
				result = OpenModalWindow(PagePath +  "/UseApplicationDetailAccessGroup.aspx", 470, 211, "Access Group Name");
			}			
			return result;
		}

		/// <summary>
		/// Save the detail type access group 
		/// </summary>
		/// <returns>the result</returns>
		public Result OnSaveDetailAccessGroup()
		{
			Result result = Result.Success;
			IApplicationDetailType applDetailType = (IApplicationDetailType)CompList.GetByID(m_DETAILTYPE_ID);
			if (applDetailType != null)
			{
				//Check whether the Access Item name already exists
				int detailAccessID = 0;
				Result res = Result.Success;
				// The path is built the same way as in CreateApplicationDetailTypeAccessGroup. If
				// the two differ, the duplicate check here stops matching what is created there.
				applDetailType.ApplicationType.LoadByKey();
				detailAccessID= CurrentUser.GetAccessId("CDR/Use/Application Types/" + applDetailType.ApplicationType.ApplicationType +
					"/Application Detail/" + applDetailType.AccessItem.AccessName + 
					"/" + applDetailType.AccessItem.AccessName, ref res);

				if(detailAccessID > 0)
				{
					SetValidationMessage("ebAccessGroupName","The access group name already exists for another application detail type for this application type.");
				}
				else
				{
					// The access group is created before the detail is added. If the add then
					// fails, the group stays in place, because it lies outside the transaction.
					result = CreateApplicationDetailTypeAccessGroup(ref applDetailType);
					if (result.IsSuccess)
					{
						//if new then save details type
						if((bool)GetStateValue(m_IsNew))
						{
							applDetailType.BeginTransaction();
							result = applDetailType.Add();
							if (result.IsSuccess)
							{
								//Add the new detail type to the existing collection
								IApplicationDetailTypeCollection applDetailTypes = (IApplicationDetailTypeCollection)CompList.GetByID(m_DETAILTYPECOLLECTION_ID);
								// If the collection is missing, the detail add is rolled back, so
								// a new detail is never saved without being listed.
								if (applDetailTypes != null)
								{
									//Add to the collection
									result = applDetailTypes.Add(applDetailType);
									if (result.IsSuccess)
									{
										applDetailType.CommitTransaction();
										//Close the Modal window
										CloseModalView();
									}
									else applDetailType.RollBackTransaction();
								}
								else applDetailType.RollBackTransaction();
							}
							else applDetailType.RollBackTransaction();
						}
						else
						{
							//if not a new detail is an update operation
							applDetailType.BeginTransaction();
							result = applDetailType.Update();
							if (result.IsSuccess)
							{
								applDetailType.CommitTransaction();
								//Close the Modal window
								CloseModalView();
							}
							else applDetailType.RollBackTransaction();
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Create the new application detailtype access group
		/// </summary>
		/// <returns>the result</returns>
		public Result CreateApplicationDetailTypeAccessGroup(IApplicationDetailType ApplicationDetailType)
		{
            return CreateApplicationDetailTypeAccessGroup(ref ApplicationDetailType);
        }
        /// <summary>
        /// Works only when the name is unused (ID 0) and the type's "Application Detail" group
        /// exists. Otherwise it returns success without creating anything.
        /// </summary>
        private Result CreateApplicationDetailTypeAccessGroup(ref IApplicationDetailType ApplicationDetailType)
        {
			Result result = Result.Success;
			try
			{
				if (ApplicationDetailType != null)
				{
					//Get the current access ID for the access group
					Result res = Result.Success;
					int accessid = 0;
					// The application type is loaded first because its name forms part of the
					// access paths below.
					ApplicationDetailType.ApplicationType.LoadByKey();
					accessid= CurrentUser.GetAccessId("CDR/Use/Application Types/" + ApplicationDetailType.ApplicationType.ApplicationType +
						"/Application Detail/" + ApplicationDetailType.AccessItem.AccessName + 
						"/" + ApplicationDetailType.AccessItem.AccessName, ref res);

					//Avoid a duplicate record in AccessItem
					if(accessid == 0)
					{
						int appFulAccessId=CurrentUser.GetAccessId("CDR/Use/Application Types/" +ApplicationDetailType.ApplicationType.ApplicationType+"/Application Detail/Application Detail",ref res);
						if (res.IsSuccess && (appFulAccessId > 0))
						{
							//Get the current access item full  object
							IAccessItem accessItem = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");
							if (accessItem != null)
							{
								int accessKey=0;
								//Set the access id for the access object
								accessItem.AccessId = appFulAccessId;
								accessItem.LoadByKey();
								accessItem.AccessGroup.LoadByKey();
								
								//Need to fetch the group - Revision so that the group for the access group can be fetched
								ApplicationDetailType.AccessItem.AccessGroup.AccessGroupParent.AccessGroupKey = accessItem.AccessGroup.AccessGroupKey;
								result += ApplicationDetailType.AccessItem.AccessGroup.AccessGroupParent.LoadByKey();
								// If the parent is not found, no group is created, even though the
								// result is still a success.
								if (result.IsSuccess && !result.IsNoDataFound)
								{
									ApplicationDetailType.AccessItem.AccessGroup.AccessGroupName = ApplicationDetailType.AccessItem.AccessName;
									// The same source key is used here and in CopyGroups below, so
									// the new group takes its setup from that group.
									ApplicationDetailType.AccessItem.AccessGroup.SourceGroupKey = 3176;
									ApplicationDetailType.AccessItem.AccessGroup.Display = true;
									result += ApplicationDetailType.AccessItem.AccessGroup.addAccessGrp(out accessKey);
									if (result.IsSuccess)
									{
										IAccessGroupCollection agc= (IAccessGroupCollection)NewComponent("Welririx.Core.AccessControl.AccessGroupCollection");
										if (agc != null)
										{
											int cnt = 0;
											result+= agc.CopyGroups(3176, ApplicationDetailType.AccessItem.AccessGroup.AccessGroupKey, out cnt);
										}

										//To fetch the access item for the access ID to display on test call
										ApplicationDetailType.AccessItem.AccessId = accessKey;
										ApplicationDetailType.AccessItem.LoadByKey();
									}
								}
							}
						}
					}
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
				result += new Result(1, ResultSeverity.Error, e.Message, e);
			} 
			return result;
		}

		#endregion
		#endregion
	}
}
