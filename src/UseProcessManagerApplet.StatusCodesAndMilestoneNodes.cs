using System;
using System.Data;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

using CDRCommonApplet;
using Welririx.CDR.Use;
using Welririx.Billing;


namespace Welririx.CDR.Use
{
	public partial class UseProcessManagerApplet : CDRProcessManagerAppletBase
	{
		private  Result InitialLoadProcessStateStatusCheck() 
		{
			Result res = Result.Success;
			try
			{
                // The next-key counter restarts at 0 on each initial load.
                NextProcessStateStatusCheckKey = 0;
				string currentMode = (string)GetStateValue("CurrentStatusCheckMode");
				if(currentMode == "Update")
				{
					NavigationBar nbar = (NavigationBar)FindControl("nbUseProcessStateStatusCheck");
					if (nbar != null)
					{
						nbar.Items[0].ViewAccessId = 6902;  //View_APM_PROCESS_STATE_STATUS_CHECK_UPDATE
					}
				}

				DropDownBox ddbx = (DropDownBox)FindControl(GetDecoratedName("ddbStatusChecks"));
				// Without the Code Enforcement license the Condition check type is removed from
				// the drop-down, using its display text from the enumeration config, so this must
				// match the text the list shows.
				if (ddbx != null && !CurrentUser.HasLicense("CDR Code Enforcement"))
				{
					EnumerationUtil enumUtil = ServerApplication.EnumerationsConfig.GetEnumerationUtil(typeof(UseProcessStateCheckType));

					Page.AddCommand( new CmdRemoveDropDownSelection ("ddbStatusChecks", enumUtil.GetDisplayText(UseProcessStateCheckType.Condition)) );
				}
        
				// CheckTypeSwap runs only when the status check component is already in CompList,
				// so its result becomes the method result only in that case.
				IProcessStateStatusCheck uProcStateStatCheck  = (IProcessStateStatusCheck) CompList.GetByID(m_UseProcessStateStatusCheck);
				if (uProcStateStatCheck != null)
				{
					res = CheckTypeSwap(uProcStateStatCheck.CheckType);
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}
			return res;
		}



		/// <summary>
		/// This initialize event is fired when the component is loaded for the first
		/// time.
		/// </summary>
		/// <returns></returns>
		private Result InitialLoadFeeGroup()
		{
			Result res = Result.Success;
			try
			{
				// Get the value of the 'CurrentMode' from state. Value would be set to
				// 'Update', when the action is performed on a record from the grid.
				string CurrentMode		= (string) GetStateValue("CurrentMode");
                
				// if the value of 'CurrentMode' is 'Update', then it means that the
				// component should be loaded by its primary key value.
				if(CurrentMode == "Update")
				{
					// The cast with 'as' assumes the host page is a UseFeeGroup; on any other page
					// pageCtl is null and the FindControl call throws into the catch.
					UseFeeGroup pageCtl = Page as UseFeeGroup;

					EditBox ebCode = (EditBox) pageCtl.FindControl("ebFeeGroup");
					if (ebCode != null)
					{
						// In Update mode the fee group code cannot be edited, because it
						// identifies the record being loaded.
						ebCode.Enabled = false;
					}

					NavigationBar nbar = (NavigationBar) pageCtl.FindControl("nbFeeGroup");
					if (nbar != null)
					{
						nbar.Items[0].ViewAccessId = RenameFeeGroupAccessID;  //View_FGM_FEE_GROUP_UPDATE
					}
				}

			}
			catch(Exception exc)
			{
				OpenErrorBox(exc);
			}
			return res;
		}

		private Result InitialLoadApplicationTypeData()
		{
			Result res = Result.Success;
			string action = String.Empty;

			try
			{
				// The state value is unboxed straight to the enum, so a missing value throws and
				// ends up in the catch below rather than falling into the else branch.
				ApplicationPageMode currentMode = (ApplicationPageMode) GetStateValue("CurrentMode");

				if (currentMode == ApplicationPageMode.Update)
				{
					//This is to set accessIds for the edit mode
					NavigationBar nbar = (NavigationBar)FindControl("nbCreateUseApplType");
					if (nbar != null)
					{
						nbar.Items[0].ViewAccessId = 6800;  //View_APT_UPDATE_APPLICATION_TYPE
					}

					// Action is read only in Update mode; "Clone" is compared case-sensitively,
					// and it is the only action that reveals the category box.
					if (GetStateValue("Action") != null)
					{
						action = Converter.CastToString(GetStateValue("Action"));

						if (action.Equals("Clone"))
						{
							EditBox ebx = (EditBox)FindControl("ebCategory");
							if (ebx != null)
							{
								ebx.Visible = true;
							}
						}
					}
				}
					// Otherwise default Autofill and UseEstimation checkboxes to be checked
				else
				{
					IApplicationType appType = (IApplicationType) CompList.GetByID(m_AppTypeCompId);
					if (appType != null)
					{
						// These defaults are applied only to a new application type (not Update
						// mode), so existing records keep their saved flags.
						appType.AutoFill = true;
						appType.UseEstimation = true;
					}
				}

				if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
				{
					// Added Logic to display Bill Type  Edit Box.
					IApplicationType appType  = (IApplicationType) CompList.GetByID(m_AppTypeCompId);
					IBillType billType  = (IBillType) CompList.GetByID(m_BillTypeCompId);

					EditBox ebxBillType = (EditBox)FindControl("ebBillType");
					if (ebxBillType != null)
					{
						ebxBillType.Visible = true;
						ebxBillType.Required = true;
						if (currentMode == ApplicationPageMode.Update)
						{
							// In Update mode the bill type can be edited only while cloning. In
							// create mode it keeps whatever Enabled state the control already has.
							ebxBillType.Enabled = IsCloningApplication;
						}

						if (appType != null )
						{
							// Only keys above 1 are loaded into the bill type component; 0 and 1
							// leave it as it is. billType is assumed to be present in CompList
							// when appType is.
							if (appType.BillTypeKey > 1 )
							{
								billType.BillTypeKey = appType.BillTypeKey;
								billType.LoadByKey();
							}
						}
					}

					DropDownBox ddbxAccountType = (DropDownBox)FindControl("ddbAccountType");
					if (ddbxAccountType != null)
					{
						ddbxAccountType.Visible = true;
					}

					res += SetRespAccountHolderDropDownProperties(RespAccountHolderDDBCtrlId);
				}

			}
			catch(Exception exc)
			{
				OpenErrorBox(exc);
			}

			return res;
		}


		/// <summary>
		/// This Function Will Load all the Billing Bill Types
		/// </summary>
		private Result LoadCDRBillTypes()
		{
			Result res = Result.Success;
			DropDownBox ddBookBillType = (DropDownBox)FindControl("ddlBillType");

			// check if the dropdown box exists
			if (ddBookBillType != null)
			{
				SqlBuilder sqlGet = new SqlBuilder(CurrentUser.UserInfo.UsersDefaultProvider);

				// create original fields and tables collections from scratch
				sqlGet.InitializeQuery();
            
				// create static operatives for our original where clause
				DBOperativeCollection whereOperatives = new DBOperativeCollection();
				                                  
				// Give only standard billtypes instead of all bill types from book
				whereOperatives.Add(new IDOperativeByCommonID("Billing", "BillType.BillingFamily", ComparisonOperator.Equal, 1));
				
				// only set the where clause if there are valid components
				if (whereOperatives.Count > 0)
				{
					// set all where operatives at once
					sqlGet.SetAllWhereOperatives(whereOperatives);
				}

				sqlGet.AddTableToQuery("Billing", m_BillTypeCompId);

				sqlGet.AddSelectColumn("Billing", "BillType.BillTypeKey");
				sqlGet.AddSelectColumn("Billing", "BillType.BillType");

				// Note: if there was no data matching, it'd better be Result.NoDataFound
				DataSetPager dsPager=null;
				res = sqlGet.ExecuteSql(out dsPager); 

				// With no result pager the drop-down is left unchanged, and res still holds the
				// ExecuteSql result.
				if (dsPager != null)
				{
					// All queried data is going to be the first table, [0]
					DataTablePager dbPager = dsPager.Tables[0];

					foreach (DataRow row in dbPager.Rows)
					{
						// Query will return all first columns as a "key" and the second columns as a "text";
						DropDownItem dpItem = new DropDownItem();
						// The new DropDownItem is never null, so this check always passes.
						if (dpItem != null)
						{
							// The key in column 0 is used as both ID and Value; column 1 is the
							// text shown, which follows the select order set above.
							dpItem.ID    = row[0].ToString(); 
							dpItem.Text  = row[1].ToString();
							dpItem.Value = row[0].ToString(); 
						}
						
						ddBookBillType.AddItem(dpItem);
					}
				}
			}

			return res;
		}

		/// <summary>
		/// This function validates the user-entered status code. First, we check whether the
		/// user-entered status code is valid by loading it against the database. Next, we ensure
		/// that the same status code is not already defined for this component.
		/// </summary>
		/// <param name="grid"></param>
		/// <param name="oStatus"></param>
		/// <returns></returns>
		private bool ValidateStatusCode(GridState grid, out IStatusCode oStatus, IStatusCodeLinkCollection statusCodes)
		{
			Result res					= Result.Success;
			bool bValid					= false;
			string gridKey				= grid.ID + "!gcCode";
			oStatus						= (IStatusCode)NewComponent("Welririx.CDR.Use.StatusCode");
			if (oStatus != null)
			{
				// Only the first added grid row is validated; the grid is expected to add one
				// status code at a time, and an empty AddedRows throws.
				oStatus.Code			= (string)grid.AddedRows[0].Cells["gcCode"].Value;
				res						= oStatus.Load();
				// A code must exist in the database (loaded, not NoDataFound) before the duplicate
				// check runs; it is rejected if any existing link already uses the same code.
				if (res.IsSuccess && (!res.IsNoDataFound))
				{
					bValid				= true;
					// Check whether the status code is currently linked to this component
					if ((statusCodes != null) && (statusCodes.Count > 0))
					{
						foreach (IStatusCodeLink scLoopVar in statusCodes)
						{
							if (scLoopVar.StatusCode.Code		== oStatus.Code)
							{
								bValid = false;
								SetValidationMessage(gridKey, STATUSCODEEXISTS);
								break;
							}
						}
					}
				}
				else
				{
					// Set validation error on the grid
					SetValidationMessage(gridKey, INVALIDSTATUSCODE);
				}
			}
			return bValid;
		}

		/// <summary>
		/// This function adds a status code to the application type.
		/// </summary>
		/// <returns></returns>
		public Result OnAddStatusCode()
		{
			Result res							= Result.Success;
			IApplicationType appType			= (IApplicationType)CompList.GetByID(m_AppTypeCompId);
			IStatusCode oStatus					= (IStatusCode) NewComponent("Welririx.CDR.Use.StatusCode");
			GridState grid						= (GridState)GetControlValue(GetDecoratedName("gStatusCodes"));
			IStatusCodeLink oScl;
			// The oStatus created just above is replaced by the out parameter from
			// ValidateStatusCode. Validation also writes the grid messages that a failure shows.
			if ((grid != null) && (appType != null) && (oStatus != null) && (ValidateStatusCode(grid, out oStatus, appType.StatusCodes)))
			{
				oScl							= (IStatusCodeLink)NewComponent("Welririx.CDR.Use.StatusCodeLink");
				if ((oStatus != null) && (oScl != null))
				{
					oStatus.Code				= (string)grid.AddedRows[0].Cells["gcCode"].Value;

					oScl.UseTypeKey.ApplicationTypeKey		= appType.ApplicationTypeKey;
					oScl.UseTypeKey.LoadByKey();

					oScl.StatusCode.Code		= oStatus.Code;
					oScl.StatusCode.LoadByID();

					// The link is saved first and added to the in-memory collection only on
					// success, so the collection does not show a link that was never stored.
					res							+= oScl.AddStatusLink();
					if (res.IsSuccess)
					{
						res						+= appType.StatusCodes.Add(oScl);
						if (res.IsSuccess)
						{
							grid.Refresh(true);
						}
					}
				}
			}
			return res;
		}

		/// <summary>
		/// This function deletes the selected status code from the dropdown box.
		/// </summary>
		/// <returns></returns>
		public Result OnDeleteStatusCode()
		{
			Result res							= Result.Success;
			IApplicationType appType 			= (IApplicationType)CompList.GetByID(m_AppTypeCompId);
			GridState grid						= (GridState)GetControlValue(GetDecoratedName("gStatusCodes"));
			IStatusCodeLink oScl				= null;
			if ((appType != null) && (grid != null))
			{
				foreach (IStatusCodeLink scLoopVar in appType.StatusCodes)
				{
					// Only the first deleted key is matched. A key with no matching link leaves
					// res as Success and changes nothing.
					if (scLoopVar.StatusCode.Code		== (string)grid.DeletedKeys[0])
					{
						oScl		= scLoopVar;
						break;
					}
				}

				if (oScl != null)
				{
					res								= oScl.DeleteStatusLink();
					if (res.IsSuccess)
					{
						res							= appType.StatusCodes.Remove(oScl);
					}
				}
			}
			// grid is used outside the null check above, so a missing grid throws here.
			grid.Refresh(true);
			return res;
		}
		/// <summary>
		/// This event will be fired if a selection is made in the 
		/// Status Code selection Applet launched from the expression builder.
		/// It will pass on the information selected from the Status Code Applet
		/// back to the Button launching the expression builder.
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public Result StatusCodePopupClosed(params object[] val)
		{
			Result res = Result.Success;
			if(val != null && VContext.Session[SessionPopupSource] != null)
			{
				if(val.Length > 0 && val[0] is GridState)
				{
					GridState gState = val[0] as GridState;
					if(gState.SelectedKey != null)
					{
						// Set status code value
						SetControlValue((string) VContext.Session[SessionPopupSource], gState.SelectedKey.ToString());
					}
				}
			}
			return res;
		}
   
		/// <summary>
		/// This function will be fired when the "..." button for the StatusCode edit box 
		/// is clicked. It will open the Status Code search dialog.
		/// </summary>
		/// <returns></returns>
		public Result OnStatusCodePopup() 
		{
			Result res = Result.Success;
			// The source control ID is remembered in the session so that StatusCodePopupClosed
			// knows which control should receive the selected code.
			VContext.Session[SessionPopupSource] = VContext.SourceID;

			IStatusCode oStatus	= (IStatusCode)CompList.GetByID("StatusCode");
			if(oStatus == null)
			{
				oStatus = (IStatusCode)NewComponent("Welririx.CDR.Use.StatusCode");
				CompList.Add(oStatus, "StatusCode");
			}
			else
			{
				// Set component to Unloaded
				res = oStatus.Clear();
			}
						
			if(oStatus != null && res.IsSuccess)
			{
				//The SystemPopupSearch function does the real work of calling the search page
				res = SystemPopupSearch("Welririx.CDR.Use.StatusCode", "StatusCode.Code", new EventDelegate(StatusCodePopupClosed)); 
			}

			return res;
		}

		public Result OnRuleStatusSearch() 
		{
			Result res = Result.Success;
			
			IApplicationProcessState appProcState  = (IApplicationProcessState) CompList.GetByID(m_UseProcessState);
			if(appProcState != null)
			{ 			
				// The process state is loaded only when needed, because its application type key
				// is passed to the popup.
				if(!appProcState.IsLoaded)
				{
					appProcState.LoadByKey();
				}

				VContext.Session[SessionPopupSource] = VContext.SourceID;
				res = CallChildApplet("Welririx.CDR.Use.UseStatusCodePopupApplet",
					new EventDelegate(OnRuleStatusSearchClose),
					new object[]{true, appProcState.ApplicationType.ApplicationTypeKey } );
									  
			}

			
			return res;
		}

		public Result OnRuleStatusSearchClose(params object[] info)
		{

			if(info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
			{
				string sourceId = (string)VContext.Session[SessionPopupSource];
				// The session entry is removed before the value is used, so a repeated close event
				// cannot write to the same control twice.
				VContext.Session.Remove(SessionPopupSource);

				GridState gState = info[0] as GridState;
				if (gState.SelectedKey != null)
				{
					// Set status code value
					return SetControlValue(sourceId, Converter.CastToString(gState.SelectedKey));	
				}
			}
			return Result.Success;
		}

		private string AddProcessStateCommands(IApplicationProcessState oPS, string sNodeId)
		{
			Result res					= Result.Success;
			// The "PS@" prefix is three characters long, which matches the fixed Substring(3) in
			// PopulateProcessStateNode; change both together.
			string sNodeKey 			= "PS@" + oPS.ProcessStateKey.ToString();
			TreeNodeWeb oNode			= new TreeNodeWeb(sNodeKey, oPS.Code);

			// Add the context menu - Edit
			MenuCommand cmdEdit			= null;
			cmdEdit						= new MenuCommand(EditProcessStateDisplayText, EditProcessStateHandler);
			cmdEdit.ViewAccessId        = EditProcessStateAccessID;
			oNode.ContextMenu.Add(cmdEdit);

			// Add the context menu - Delete
			MenuCommand cmdDelete		= null;
			cmdDelete					= new MenuCommand(DeleteProcessStateDisplayText, DeleteProcessStateHandler);
			cmdDelete.ViewAccessId      = DeleteProcessStateAccessID;
			oNode.ContextMenu.Add(cmdDelete);

			oNode.IconUrl				= "page";

			res							+= Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, sNodeId, oNode));
			
			return sNodeKey;
		}


		private  Result PopulateProcessStateNode(string strNodeId)
		{
			Result res           = Result.Success;

			if (strNodeId.Length > 0)
			{  
				// Node IDs here carry a three-character prefix before the key, e.g. "PS@42" from
				// AddProcessStateCommands yields 42. An ID shorter than four characters, or a
				// non-numeric tail, throws from Substring or Parse; there is no try/catch in this
				// method, so the exception reaches the caller.
				int nProcKey = System.Int32.Parse(strNodeId.Substring(3,(strNodeId.Length)-3));
				IApplicationProcessState appProcState  = (IApplicationProcessState) NewComponent(ProcessStateMoniker);
				if (appProcState != null)
				{
					appProcState.ProcessStateKey = nProcKey;
					res = appProcState.LoadByKey();
					if(res.IsSuccess)
					{
						AddContractorLicenseNode(appProcState.ApplicationType.ApplicationTypeKey, appProcState.ProcessStateKey, strNodeId);
						AddInspectionCategoryNode(appProcState.ApplicationType.ApplicationTypeKey, appProcState.ProcessStateKey, strNodeId);
						AddInspectionScheduleNode(appProcState.ApplicationType.ApplicationTypeKey, appProcState.ProcessStateKey,strNodeId);
						AddPlanReviewCategoryNode(appProcState.ApplicationType.ApplicationTypeKey, appProcState.ProcessStateKey,strNodeId);
						AddConditionCategoryNode(	appProcState.ApplicationType.ApplicationTypeKey, appProcState.ProcessStateKey,strNodeId);
						AddFeesNode( appProcState.ApplicationType.ApplicationTypeKey, strNodeId , DetailsParentNodeType.ProcessStateNode );
						this.AddConstraintsNode(appProcState.ApplicationType.ApplicationTypeKey, appProcState.ProcessStateKey, strNodeId);
						AddDetailsGroupNode(appProcState.ProcessStateKey, DetailsParentNodeType.ProcessStateNode, strNodeId);
						AddStatusChecksNode(appProcState.ProcessStateKey, strNodeId);
					}
				}
			}
			return res;
		}

		private Result PopulateProcessStates(string strNodeId)
		{
			Result res					= Result.Success;

			try
			{
				// The node is reset before its children are re-added, so repeated expansion
				// replaces the process state nodes instead of duplicating them.
				Page.AddCommand(new CmdResetNode(m_PROCESSMANAGER_TREE_ID, strNodeId));
				
				IApplicationProcessStateCollection UseProcStates = (IApplicationProcessStateCollection) NewComponent("Welririx.CDR.Use.ApplicationProcessStateCollection", CurrentUser); 
				
				if (UseProcStates == null)
				{
					OpenMessageBox("Failed to create ApplicationProcessStateCollection component.");
				}
				else
				{
					// The application type key is read from position 4 up to the first '@', so the
					// ID needs a four-character prefix and an '@' after the key, e.g. "ABCD17@x"
					// gives 17. With no '@', IndexOf returns -1 and the length becomes negative,
					// so Substring throws and the catch below opens the error box.
					UseProcStates.ApplicationType           = Int32.Parse(strNodeId.Substring(4, strNodeId.IndexOf("@") - 4));
					// Children are added in the order of this sort, so the tree lists milestones
					// by DisplayOrder.
					UseProcStates.SetOrderBy("DisplayOrder", OrderByDirection.Ascend);

					res = UseProcStates.Load();
					if(res.IsSuccess && res != Result.NoDataFound)
					{
					
						foreach(IApplicationProcessState ops in UseProcStates)
						{
							// Each process state is loaded again on its own; one that fails to
							// load is skipped, but its failing result stays in res, and the last
							// one processed decides what is returned.
							res				= ops.Load();
							if(res.IsSuccess)
							{
								AddProcessStateCommands(ops, strNodeId);
							}
						}
					}
				}
			}
			catch(Exception exc)
			{
				OpenErrorBox(exc);
			}
			return res;
		}

		private Result AddApplicationTypesNode(string sNodeId)
		{
			Result res          = Result.Success;
			try
			{
				TreeNodeWeb oNode = new TreeNodeWeb("PSAPTYPE_" + sNodeId, "Application Types");
				oNode.IconUrl = "page";
				Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, sNodeId, oNode));
				// Leaf nodes are marked with no more children so the tree does not offer to expand
				// them.
				Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "PSAPTYPE_" + sNodeId));
				return res;
			}
			catch(Exception exc)
			{
				OpenErrorBox(exc);
				return res;
			}
		}


		private  Result LoadApplicationTypesForProcessState(string sProcessState, out bool bHandled)
		{
			Result res         = Result.Success;
			// bHandled is always set to true, whatever happens in the rest of the method.
			bHandled           = true;
			IApplicationProcessState appProcState  = (IApplicationProcessState) CompList.GetByID(m_UseProcessState);
			if (appProcState != null)
			{
				// An existing component is reused after Clear so that stale key data from the
				// previous selection does not survive; otherwise a new one is created and
				// registered under m_UseProcessState for later requests.
				appProcState.Clear();
			}
			else
			{ 
				appProcState  = (IApplicationProcessState)ServerApplication.NewComponent(ProcessStateMoniker, null, CurrentUser);
				CompList.Add(appProcState, m_UseProcessState);
			}

			//the format of the nodeId is PSAPTYPE_ or PSCODE_@num
			if (appProcState != null)
			{
				// 1 works as a "nothing selected" sentinel: only a "PSAPTYPE_" ID replaces it, and
				// the grid view is swapped only when the key differs from 1. A real key of 1 is
				// therefore never loaded here.
				int intPSRecKey = 1; //initialize this, since we need something, even if the code fails.
				//Determine if the application type node was selected
				if (sProcessState.StartsWith(@"PSAPTYPE_"))
				{
					// "PSAPTYPE_" is nine characters, so Substring(9) is everything after the
					// prefix, e.g. "PSAPTYPE_25" gives 25. A non-numeric tail makes Parse throw,
					// and this method has no catch.
					intPSRecKey = Int32.Parse(sProcessState.Substring(9));
				}
              
				if (intPSRecKey != 1)
				{
					appProcState.ProcessStateKey = intPSRecKey;
					res = appProcState.LoadByKey();
					if(res.IsSuccess)
					{
						CmdSwapView cmd;
						SwapView("uccTypes", this.PagePath+ @"/UseProcessManagerAppTypeGrid.ascx", out cmd);
					}
				}
			}


			return res;
		}

		private Result AddStatusChecksNode(int ProcStateKey, string sNodeId)
		{
			Result res          = Result.Success;
			try
			{
				if(CurrentUser.HasAccess(ViewProcSt_StatCheckAccessID))
				{
					TreeNodeWeb oNode = new TreeNodeWeb(
						"PSSTACHK_" + ProcStateKey.ToString(), 
						"Status Checks"
						);
					oNode.IconUrl = "none";
					Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, sNodeId, oNode));
					Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "PSSTACHK_" + ProcStateKey.ToString()));
				}
				return res;
			}
			catch(Exception exc)
			{
				OpenErrorBox(exc);
				return res;
			}
		}

		private Result AddDetailsGroupNode(int parentNodeKey, DetailsParentNodeType parentNodeType, string parentNodeID)
		{
			Result res = Result.Success;
			try
			{
				string detailGroupNodeID = null;
				if (CurrentUser.HasAccess(ViewDtls_ApplicationAccessID) ||	// app type details
					CurrentUser.HasAccess(ViewDtls_ReviewAccessID) ||		// app type plan review details
					CurrentUser.HasAccess(ViewDtls_InspectionAccessID))		// app type inspection details
				{

					if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
					{
						// The node ID is the prefix, the key and then a suffix for the parent
						// type, so the same key under a process state and under an application
						// type gives two different IDs. Any other parent type leaves the ID null.
						detailGroupNodeID = m_DetailsGroupNodePrefix + parentNodeKey.ToString() + m_ProcessStateNodeSuffix;
					}
					else if (parentNodeType == DetailsParentNodeType.ApplicationTypeNode)
					{
						detailGroupNodeID = m_DetailsGroupNodePrefix + parentNodeKey.ToString() + m_ApplicationTypeNodeSuffix;
					}

					// Add Details group node
					TreeNodeWeb oNode = new TreeNodeWeb(detailGroupNodeID, m_DetailsGroupNodeDisplayText);
					oNode.IconUrl = "none";
					Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, parentNodeID, oNode));

					// The child methods check their own access rights; the group node appears when
					// at least one of the three rights is held, and may show only some of its
					// children.
					res += this.AddApplicationDetailsNode(parentNodeKey, parentNodeType, detailGroupNodeID);
					res += this.AddInspectionDetailsNode(parentNodeKey, parentNodeType, detailGroupNodeID);
					res += this.AddReviewDetailsNode(parentNodeKey, parentNodeType, detailGroupNodeID);
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}

			return res;
		}

		/**
		 * Adds the Application details child node under details group node
		 */
		private Result AddApplicationDetailsNode(int parentNodeKey, DetailsParentNodeType parentNodeType, string parentNodeID)
		{
			Result res = Result.Success;
			try
			{
				if (CurrentUser.HasAccess(ViewDtls_ApplicationAccessID))
				{
					string appDetailsNodeID = null;
					if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
					{
						appDetailsNodeID = m_ApplicationDetailsNodePrefix + parentNodeKey.ToString() + m_ProcessStateNodeSuffix;
					}
					else if (parentNodeType == DetailsParentNodeType.ApplicationTypeNode)
					{
						appDetailsNodeID = m_ApplicationDetailsNodePrefix + parentNodeKey.ToString() + m_ApplicationTypeNodeSuffix;
					}

					// Add Application Details node
					TreeNodeWeb oNode = new TreeNodeWeb(appDetailsNodeID, m_ApplicationDetailsNodeDisplayText);
					oNode.IconUrl = "none";
					Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, parentNodeID, oNode, false));
					Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, appDetailsNodeID));
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}

			return res;
		}

		private Result AddReviewDetailsNode(int parentNodeKey, DetailsParentNodeType parentNodeType, string parentNodeID)
		{
			Result res = Result.Success;
			try
			{
				if (CurrentUser.HasAccess(ViewDtls_ReviewAccessID))
				{
					string platReviewDetailsNodeID = null;
					if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
					{
						platReviewDetailsNodeID = m_ReviewDetailsNodePrefix + parentNodeKey.ToString() + m_ProcessStateNodeSuffix;
					}
					else if (parentNodeType == DetailsParentNodeType.ApplicationTypeNode)
					{
						platReviewDetailsNodeID = m_ReviewDetailsNodePrefix + parentNodeKey.ToString() + m_ApplicationTypeNodeSuffix;
					}

					// Add Plan Review Details node
					TreeNodeWeb planReviewNode = new TreeNodeWeb(platReviewDetailsNodeID, m_ReviewDetailsNodeDisplayText);
					planReviewNode.IconUrl = "none";
					Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, parentNodeID, planReviewNode, false));
					Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, platReviewDetailsNodeID));
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}

			return res;
		}

		private Result AddInspectionDetailsNode(int parentNodeKey, DetailsParentNodeType parentNodeType, string parentNodeID)
		{
			Result res = Result.Success;
			try
			{
				if (CurrentUser.HasAccess(ViewDtls_InspectionAccessID))
				{
					string inspDetailsNodeID = null;
					if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
					{
						inspDetailsNodeID = m_InspectionDetailsNodePrefix + parentNodeKey.ToString() + m_ProcessStateNodeSuffix;
					}
					else if (parentNodeType == DetailsParentNodeType.ApplicationTypeNode)
					{
						inspDetailsNodeID = m_InspectionDetailsNodePrefix + parentNodeKey.ToString() + m_ApplicationTypeNodeSuffix;
					}

					// Add Inspection Details node
					TreeNodeWeb universalDetailsNode = new TreeNodeWeb(inspDetailsNodeID, m_InspectionDetailsNodeDisplayText);
					universalDetailsNode.IconUrl = "none";
					Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, parentNodeID, universalDetailsNode, false));
					Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, inspDetailsNodeID));
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}

			return res;
		}

	} // component class


} // namespace
