namespace Welririx.CDR.Use
{
	using System;
	using System.Collections;

	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;
	using CDRCommonApplet;


	// <summary>
	// This class is the class behind the UseProcessManagerApplet Applet. 
	// It is often associated with the UseProcessManager.aspx view.
    //</summary>
    public partial class UseProcessManagerApplet : CDRProcessManagerAppletBase 
	{
		#region public server side methods

		//*******************************************************************
		/// <summary>
		/// Called from SaveLicenseGroup button of the UseContractorLicenseGroupAddOn view.  
		/// Add license group for Application Type to the required licenses.
		/// </summary>
		/// <returns>Result of save license groups.</returns>
		//*******************************************************************
		public Result OnSaveLicenseGroup()
		{
			// Save dialog handler: resolves the add-on process state key, rejects duplicate
			// licence type and group number pairs, then adds or updates the group in one
			// transaction; on success closes the dialog with the ReloadLicenseGrid callback.
			Result res = Result.Success;
			bool bSaveSuccess = true;
			try
			{
				//Get the license group from comp list
				ILicenseGroup lGroup = CompList.GetByID(m_LicGroup) as ILicenseGroup;
				// If the group is not in the component list nothing is saved and Success is
				// returned.
				if (lGroup != null)
				{
					//Condition to load process state from group type
					if (lGroup.AddOnProcessState.Code.Length > 0 && lGroup.AddOnProcessState.Code != " ")
					{
						// A blank or single-space code counts as no process state; otherwise the
						// key is looked up from the application type and code so the group stores
						// the key, not just the code.
						IApplicationProcessState addOnProcessStateType = ServerApplication.NewComponent(ProcessStateMoniker, null, CurrentUser) as IApplicationProcessState;
						if (addOnProcessStateType != null)
						{
							//Load application process state using code, ch to get key.
							addOnProcessStateType.ApplicationType = lGroup.ApplicationType;
							addOnProcessStateType.Code = lGroup.AddOnProcessState.Code;
							res = addOnProcessStateType.LoadByID();
							// When no row matches, the previous ProcessStateKey stays as it was;
							// res still carries the lookup result into the checks below.
							if (res.IsSuccess && !res.IsNoDataFound)
							{
								lGroup.AddOnProcessState.ProcessStateKey = addOnProcessStateType.ProcessStateKey;
							}
						}
					}
					else
					{
						lGroup.AddOnProcessState.Clear();
					}

					// If processing query Group and Number condition for Required licenses
					ArrayList oRowString = new ArrayList();
					// Each licence type may appear only once per group number, e.g. code "GC" in
					// group 2 gives the entry "GC|2", so a second "GC|2" stops the save with a
					// critical result.
					foreach (ILicenseGroupType licGrpType in lGroup.LicenseGroupTypes)
					{
						string licensegroupNumber;
						// The code and number are joined with a separator, so "GC" with 12 and
						// "GC1" with 2 give "GC|12" and "GC1|2", two entries.
						licensegroupNumber = licGrpType.ContractorLicenseType.Code + "|" + licGrpType.GroupNumber.ToString();
						if (oRowString.IndexOf(licensegroupNumber) > -1)
						{
							string message;
							message = licGrpType.ContractorLicenseType.Code + " already present for group " + licGrpType.GroupNumber.ToString() + ".";
							res = new Result(4203004, ResultSeverity.Critical, message);
							break;
						}

						oRowString.Add(licensegroupNumber);
					}

					// Validation runs only when no duplicate was found, since res is replaced by
					// the duplicate result.
					if (res.IsSuccess && ValidatePageControls())
					{
						// CurrentMode is written by the Add and Change handlers; without it
						// nothing is saved and res is returned unchanged.
						object oCurrentMode = GetStateValue("CurrentMode");
						if (oCurrentMode != null)
						{
							// An empty formula box means the user removed the condition, so the
							// stored handler is cleared rather than kept.
							if (GetFormulaString("EBAddOnConditionFormula") == "")
							{
								lGroup.AddOnConditionFormula.Clear();
							}
							// This repeats the process state lookup and, in Add mode, refuses a
							// description and application type pair that already exists.
							bSaveSuccess = CheckBeforeAddOrUpdate(oCurrentMode.ToString());

							if (bSaveSuccess)
							{

								lGroup.BeginTransaction();

								try
								{
									// Any mode value other than "Add" is treated as an update.
									if (oCurrentMode.Equals("Add"))
									{
										res += lGroup.Add();
									}
									else
									{
										res += lGroup.Update();
									}
								}
								catch (Exception)
								{
									// A throw after BeginTransaction rolls back here before the outer catch
									// shows the error.
									lGroup.RollBackTransaction();
									throw;
								}

								if (res.IsSuccess)
								{
									lGroup.CommitTransaction();
									IsClean = true;
									// Returning here skips the final return, so the caller gets
									// the close result rather than the save result.
									return CloseModalView("ReloadLicenseGrid");
								}
								else
								{
									// After a rollback the dialog stays open and the failed result
									// is returned.
									lGroup.RollBackTransaction();
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Exceptions are shown to the user and the current res is returned.
				OpenErrorBox(ex);
			}
			return res;

		}//end OnSaveLicenseGroup

		//*******************************************************************
		/// <summary>
		/// Called from ReloadLicenseGrid function. 
		/// </summary>
		/// <returns>Result of operation.</returns>
		//*******************************************************************
		public Result ReloadLicenseGrid()
		{
			Result res = Result.Success;
			bool bDontLoad = false;
			// With no tree selection there is nothing to reload, and Success is returned.
			TreeSelectionState treeInfo = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
			if (treeInfo == null)
				return res;

			// The bDontLoad output is not used here.
			LoadContractorLicensesGrid(treeInfo.ActionNodeId, false, out bDontLoad);

			return res;

		}//end ReloadLicenseGrid

		//*******************************************************************
		/// <summary>
		/// Called from OnClose button of the Proc Mgr - Licenses tab.
		/// </summary>
		/// <returns>Result of view close.</returns>
		//*******************************************************************
		public Result OnLicenseGroupClose()
		{
			return CloseModalView("ReloadLicenseGrid");
		}//end OnClose.

		/// <summary>
		/// Call back function from Condition Formula dialog (OnContractorLicenseConditionFormulaPopup)
		/// </summary>
		/// <param name="val">Params value</param>
		/// <returns>Result: Success/Failure.</returns>
		public Result CLConditionFormulaPopupClosed(params object[] val)
		{
			string sTargetId = "";
			// Condition formula callback: stores the picked formula key on the group and writes
			// the display name back to the text box that opened the popup.
			ILicenseGroup lGroup = CompList.GetByID(m_LicGroup) as ILicenseGroup;

			// The popup source is removed from session once read, so a later popup cannot reuse a
			// stale target.
			if (VContext.Session[SessionPopupSource] != null)
			{
				sTargetId = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
			}

			if (val != null && val.Length > 0 && (val[0] is GridState))
			{
				GridState gs = val[0] as GridState;
				if (gs != null
						&& gs.SelectedKey != null)
				{
					// SelectedKey is turned into text and parsed; a value that is not numeric
					// throws FormatException here, and nothing in this method catches it.
					int nFormulaKey = Int32.Parse(gs.SelectedKey + "");
					// Only keys above 1 are stored; lower keys leave the existing handler
					// unchanged.
					if (nFormulaKey > 1 && lGroup != null)
					{
						lGroup.AddOnConditionFormula.HandlerKey = nFormulaKey;
					}
					if (sTargetId != null) //Formula Textbox was the source of the popup, so return the selected displayname to it
					{
						// The display name comes from the first selected row's dispName cell.
						return SetControlValue(sTargetId, gs.SelectedRows[0].Cells["dispName"].Value + "");
					}
				}
			}

			return Result.Success;
		}

        /// <summary>
		/// Check before adding or updating license group
		/// </summary>
		/// <param name="sCurMode">current operation mode</param>
		private bool CheckBeforeAddOrUpdate(string sCurMode)
		{
			// Returns false only when Add mode finds an existing group with the same description
			// and application type; other failures still return true.
			bool bRes = true;
			Result res = Result.Success;
			//Get comp from comp list
			ILicenseGroup licGroup = CompList.GetByID(m_LicGroup) as ILicenseGroup;
			if (licGroup != null)
			{
				//Condition to load process state from group type
				if (licGroup.AddOnProcessState.Code.Length > 0 && licGroup.AddOnProcessState.Code.CompareTo(" ") != 0)
				{
					IApplicationProcessState oAddOnProcessState = ServerApplication.NewComponent(ProcessStateMoniker, null, CurrentUser) as IApplicationProcessState;
					if (oAddOnProcessState != null)
					{
						//Load application process state using code.
						oAddOnProcessState.Code = licGroup.AddOnProcessState.Code;
						oAddOnProcessState.ApplicationType = licGroup.ApplicationType;
						res = oAddOnProcessState.LoadByID();
						if (res.IsSuccess && !res.IsNoDataFound)
						{
							licGroup.AddOnProcessState.ProcessStateKey = oAddOnProcessState.ProcessStateKey;
						}
					}
				}
				//Made Internal validations if add operation is performed.
				if (res.IsSuccess)
				{
					if (sCurMode.CompareTo("Add") == 0)
					{
						// License Group cannot be added with duplicate key(group name+application type.
						if (licGroup.Description.Length > 0)
						{
							// A fresh component is loaded by description and application type, so
							// the group being edited is left untouched.
							ILicenseGroup licGrp = ServerApplication.NewComponent("Welririx.CDR.Use.LicenseGroup", null, CurrentUser) as ILicenseGroup;
							if (licGrp != null)
							{
								//load license group
								licGrp.Description = licGroup.Description;
								licGrp.ApplicationType = licGroup.ApplicationType;

								res = licGrp.LoadByID();
								if (res.IsSuccess && !res.IsNoDataFound)
								{
									// The message box is the user's only notice; the caller just
									// sees false and does not save.
									OpenMessageBox("License Group " + 
										licGroup.Description + 
										" with Application type " + 
										licGroup.ApplicationType.ApplicationType + 
										" already exists.");
									bRes = false;
								}
							}
						}
					}
				}
			}
			return bRes;

		}//end CheckBeforeAddOrUpdate	

		
		/// <summary>
		/// Used to run an Expiration Date formula popup
		/// </summary>
		public Result OnExpireDateFormulaPopup()
		{
			Result res = Result.Success;

			string sTargetControlId = "ExpirationDateFormula";

			// The sender's control id is kept in session so OnExpireDateFormulaPopupClosed can
			// write the chosen name back to it.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			res = CallChildApplet("Welririx.CDR.Use.UseFeeSetupCalcIDPopupApplet", new EventDelegate(OnExpireDateFormulaPopupClosed), "Welririx.CDR.Use.UseApplication"
									, sTargetControlId, "Formula Popup", 6804, 6805, 6806);

			return res;
		}


		/// <summary>
		/// Call back function from Expired Formula dialog.
		/// </summary>
		/// <param name="val">Params value</param>
		/// <returns>Result: Success/Failure.</returns>
		public Result OnExpireDateFormulaPopupClosed(params object[] val)
		{
			string sTargetId = "";
			// Expiry formula callback: the picked key goes on the application type, not on the
			// licence group.
			IApplicationType lAppType = CompList.GetByID(m_AppTypeCompId) as IApplicationType;

			if (VContext.Session[SessionPopupSource] != null)
			{
				sTargetId = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
			}

			if (val != null && val.Length > 0 && (val[0] is GridState))
			{
				GridState gs = val[0] as GridState;
				if (gs != null
						&& gs.SelectedKey != null)
				{
					int nFormulaKey = Int32.Parse(gs.SelectedKey + "");

					// The key is stored only when above 1 and an application type is in the list, as
					// for the group in the condition callback.
					if (nFormulaKey > 1 && lAppType != null)
					{
						lAppType.ExpirationDateFormula.HandlerKey = nFormulaKey;
					}
					if (sTargetId != null) //Formula Textbox was the source of the popup, so return the selected displayname to it
					{
						return SetControlValue(sTargetId, gs.SelectedRows[0].Cells["dispName"].Value + "");
					}
				}
			}

			return Result.Success;
		}

		//*******************************************************************
		/// <summary>
		/// Remove the user's slected license group from Application Type
		/// </summary>
		/// <returns>Result of delete Process Manager Contractor Licenses Operation.</returns>
		//*******************************************************************
		public Result OnContractorLicensesDelete()
		{
			Result res = Result.Success;
			// Only the first deleted key is handled; any others in DeletedKeys are ignored.
			GridState licgridInfo = GetControlValueContaining("gContractorLicenseGrid") as GridState;
			if (licgridInfo == null || licgridInfo.DeletedKeys.Count == 0)
				return new Result(100, ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");

			int nlicenseGKey = (int) licgridInfo.DeletedKeys[0];

			// Keys of 1 or below are skipped and Success is returned without deleting.
			if(nlicenseGKey > 1)
			{
				ILicenseGroup ntlicGroup = ServerApplication.NewComponent("Welririx.CDR.Use.LicenseGroup", null, CurrentUser) as ILicenseGroup;
				if (ntlicGroup != null)
				{
					ntlicGroup.LicenseGroupKey = nlicenseGKey;
					res = ntlicGroup.LoadByKey();

					if (res.IsSuccess)
					{
						// The load, then begin, delete and commit each run only if the step before
						// succeeded, so a failed load leaves nothing to roll back.
						res = ntlicGroup.BeginTransaction();
						if (res.IsSuccess)
						{
							try
							{
								//Delete the selected license group
								res = ntlicGroup.Delete();

								if (res.IsSuccess)
								{
									res = ntlicGroup.CommitTransaction();
								}
								else
								{
									// The rollback result is combined with the delete failure so
									// both reach the caller.
									res += ntlicGroup.RollBackTransaction();
								}
							}
							catch (Exception ex)
							{
								// On an exception the delete failure is kept with the rollback result.
								res = new Result(100, ResultSeverity.Error, "Exception deleting the license group", ex);
								res += ntlicGroup.RollBackTransaction();
								OpenErrorBox(ex);
							}
						}
					}
				}
			}
			return res;

		}//end OnContractorLicensesDelete

		//*******************************************************************
		/// <summary>
		/// Remove the user's slected license group type for license group changes
		/// </summary>
		/// <returns>Result of delete Process Manager License group Operation.</returns>
		//*******************************************************************
		public Result OnContractorLicenseTypeDelete()
		{
			Result res = Result.Success;
			try
			{
				//Get details from grid object
				GridState deltLicGrouptap = GetControlValueContaining("gLicenseGroupTypes") as GridState;
				if (deltLicGrouptap == null || deltLicGrouptap.DeletedKeys.Count == 0)
					return new Result(100, ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");

				// Only the first deleted key is read.
				int nKey = (int)deltLicGrouptap.DeletedKeys[0];
				ILicenseGroup lcgGroup = CompList.GetByID(m_LicGroup) as ILicenseGroup;

				if (lcgGroup != null)
				{
					//delete the key from license group comp list if comp is loaded
					if (lcgGroup.IsLoaded)
					{
						// A group already loaded from the database has its rows removed through
						// the grid; otherwise the grid data is saved.
						res = DeleteGridRows(deltLicGrouptap);
					}
					else
					{
						//Save the grid object data to db; process after delete
						res = SaveGridData();
					}
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return res;
		}
		#endregion

		//*******************************************************************
		/// <summary>
		/// Add new license group to use manager (add model to the list)
		/// </summary>
		/// <returns>Result of OnContractorLicensesAdd.</returns>
		//*******************************************************************
		public Result OnContractorLicensesAdd()
		{

			Result res = Result.Success;
			try
			{
				TreeSelectionState treeInfo = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				if (treeInfo == null)
					return res;
				//Get application type node
				IApplicationType appType = CompList.GetByID(m_AppTypeCompId) as IApplicationType;
				if (appType == null)
				{
					appType = NewComponent(ApplicationTypeMoniker) as IApplicationType;
					CompList.Add(appType, m_AppTypeCompId);
				}
				//Add license in 'required license' node category
				if (treeInfo.ActionNodeId.StartsWith("LCAT_"))
				{
					// The node id has the form "LCAT_<key>@AT..."; e.g. "LCAT_42@AT7" gives 42
					// from the text between position 5 and the last "@AT".
					appType.ApplicationTypeKey = Int32.Parse(treeInfo.ActionNodeId.Substring(5, treeInfo.ActionNodeId.LastIndexOf("@AT") - 5));
					//Get license group
					ILicenseGroup licenseGroup = CompList.GetByID(m_LicGroup) as ILicenseGroup;
					//clear license group
					if (licenseGroup == null)
					{
						// When the group is not in the component list, the new component is added
						// to it, so later handlers that look it up by m_LicGroup find it.
						licenseGroup = NewComponent("Welririx.CDR.Use.LicenseGroup") as ILicenseGroup;
						CompList.Add(licenseGroup, m_LicGroup);
					}

					// Clear resets the group before a new add, so nothing from an earlier edit is
					// carried over.
					licenseGroup.Clear();
					licenseGroup.ApplicationType.ApplicationTypeKey = appType.ApplicationTypeKey;

					SaveStateValue("PROCESSSTATE", "Licenses");
					SaveStateValue("CurrentPage", "UseContractorLicenseGroupAddOn.aspx");
					SaveStateValue("CurrentMode", "Add");
					res = OpenModalWindow(PagePath + "/UseContractorLicenseGroupAddOn.aspx", 636, 636, "Required Licenses");
				}
				else
				{
					// try to load license group added to compenent
					int nLicenseGrpKey = Int32.Parse(treeInfo.ActionNodeId.Substring(treeInfo.ActionNodeId.LastIndexOf("@") + 1));

					// Here the node id is read as 4 prefix characters, a key, "@", then the group
					// key; e.g. "XXXX15@9" gives 15 as the application type and 9 as the process
					// state key.
					int nApprovalPSKey = Int32.Parse(treeInfo.ActionNodeId.Substring(4, treeInfo.ActionNodeId.LastIndexOf("@") - 4));

					appType.ApplicationTypeKey = nApprovalPSKey;
					appType.LicenseGroups.ApplicationType = nApprovalPSKey;
					appType.LicenseGroups.AddOnProcessState = nLicenseGrpKey;
					res = appType.LicenseGroups.Load();

					//Get license group component
					ILicenseGroup licenseGroup = CompList.GetByID(m_LicGroup) as ILicenseGroup;
					//clear license group
					if (licenseGroup == null)
					{
						licenseGroup = NewComponent("Welririx.CDR.Use.LicenseGroup") as ILicenseGroup;
						CompList.Add(licenseGroup, m_LicGroup);
					}

					licenseGroup.Clear();
					licenseGroup.AddOnProcessState.ProcessStateKey = nLicenseGrpKey;
					licenseGroup.ApplicationType.ApplicationTypeKey = nApprovalPSKey;
					// The add dialog opens only if the process state loads by that key.
					res = licenseGroup.AddOnProcessState.LoadByKey();

					if (res.IsSuccess)
					{
						SaveStateValue("PROCESSSTATE", "Licenses");
						SaveStateValue("CurrentPage", "UseContractorLicenseGroup.aspx");
						SaveStateValue("CurrentMode", "Add");

						res = OpenModalWindow(PagePath + "/UseContractorLicenseGroup.aspx", 636, 636, "Required Licenses");
					}
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return res;

		}//end OnContractorLicensesAdd

		//*******************************************************************
		/// <summary>
		/// Update user selected license group
		/// </summary>
		/// <returns>Result of OnContractorLicensesChange.</returns>
		//*******************************************************************
		public Result OnContractorLicensesChange(int LicenseGrpKey)
		{
			Result res = Result.Success;
			TreeSelectionState treeInfo = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
			if (treeInfo == null)
				return res;
			//Get the active node key.
			string sActiveNodeId = treeInfo.ActionNodeId;
			try
			{
				//Get license group details
				ILicenseGroup licenseGroup = CompList.GetByID(m_LicGroup) as ILicenseGroup;
				if (licenseGroup == null)
				{
					return res;
				}

				licenseGroup.LicenseGroupKey = LicenseGrpKey;
				res = licenseGroup.LoadByKey();

				// A NoDataFound result is also treated as a failure to load.
				if (res.IsSuccess && res != Result.NoDataFound)
				{
					IApplicationType appType = CompList.GetByID(m_AppTypeCompId) as IApplicationType;
					if (appType == null)
					{
						appType = NewComponent(ApplicationTypeMoniker) as IApplicationType;
						CompList.Add(appType, m_AppTypeCompId);
					}
					if (sActiveNodeId.StartsWith("LCAT_"))
					{
						// Same "LCAT_<key>@AT" form as in OnContractorLicensesAdd.
						appType.ApplicationTypeKey = Int32.Parse(treeInfo.ActionNodeId.Substring(5, treeInfo.ActionNodeId.LastIndexOf("@AT") - 5));
						SaveStateValue("CurrentPage", "UseContractorLicenseGroupAddOn.aspx");
						SaveStateValue("CurrentMode", "Update");
						res = OpenModalWindow(PagePath + "/UseContractorLicenseGroupAddOn.aspx", 636, 636, "Required Licenses");
					}
					else
					{
						// Same "PSL_<key>@<milestone key>" form as in OnContractorLicensesAdd.
						appType.ApplicationTypeKey = Int32.Parse(treeInfo.ActionNodeId.Substring(4, treeInfo.ActionNodeId.LastIndexOf("@") - 4));
						SaveStateValue("CurrentPage", "UseContractorLicenseGroup.aspx");
						SaveStateValue("CurrentMode", "Update");
						res = OpenModalWindow(PagePath + "/UseContractorLicenseGroup.aspx", 636, 636, "Required Licenses");
					}
				}
				else
				{
					OpenMessageBox("Failed to load the selected required licenses");
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return res;
		}
		/// <summary>
		/// Call back function from Add Multiple Licenses Add On dialog.
		/// </summary>
		/// <param name="info">Params value</param>
		/// <returns>Result: Success/Failure</returns>
		public Result ContractorLicenseAddOnPopupClosed(params object[] info)
		{
			// Add-on popup callback: takes the first selected row's process state key above 1 for
			// the group, then returns the selected key to the calling control.
			if (info != null && info.Length > 0 && (info[0] is GridState))
			{
				if (VContext.Session[SessionPopupSource] != null)
				{
					string sTargetReturnId = (string)VContext.Session[SessionPopupSource];
					VContext.Session.Remove(SessionPopupSource);

					GridState gs = info[0] as GridState;
					//Get the details of the selected 
					if (gs != null && gs.SelectedRows.Count > 0)
					{
						foreach (GridState.GridRow row in gs.SelectedRows)
						{
							foreach (GridState.GridCell cell in row.Cells)
							{
								// Only the column bound to ApplicationProcessState.ProcessStateKey
								// is used; each break leaves the cell loop only, so later selected
								// rows are still checked and the last match wins.
								if (cell.Column.ID != null && cell.Column.Bind.CompareTo("ApplicationProcessState.ProcessStateKey") == 0)
								{
									int nApppsKey = int.Parse(cell.Value+"");
									if (nApppsKey > 1)
									{
										ILicenseGroup lcgGroup = CompList.GetByID(m_LicGroup) as ILicenseGroup;
										if (lcgGroup == null)
											break;
										
										lcgGroup.AddOnProcessState.ProcessStateKey = nApppsKey;
										break;
									}
								}
							}
						}
					}
					// gs is read here even when the check above found it null or empty.
					if (gs.SelectedKey != null)
					{
						return SetControlValue(sTargetReturnId, Converter.CastToString(gs.SelectedKey));
					}
				}

			}
			return Result.Success;
		}//end ContractorLicenseAddOnPopupClosed
		
		#region ServerSideEvents

		// Event passthru for single license addon and manual requirement criteria formula popup 
		public Result OnContractorLicenseConditionFormulaPopup()
		{
			Result res = Result.Success;

			// The source is saved before the child applet opens, so CLConditionFormulaPopupClosed
			// knows which text box gets the chosen name.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			res = CallChildApplet("Welririx.CDR.Use.UseFeeSetupCalcIDPopupApplet", new EventDelegate(CLConditionFormulaPopupClosed), true, "Welririx.CDR.Use.UseApplication"
									, "AddOnCondition", -1, "Formula Popup", 6934, 6935, 6936);

			return res;
		}
		#endregion
	}
}
