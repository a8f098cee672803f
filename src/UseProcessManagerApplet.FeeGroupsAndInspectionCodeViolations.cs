/*
 * Handles the fee group and cross-reference actions of a process manager applet. It saves, updates
 * and deletes fee groups shown in a tree, fills a fee from a fee library popup, and links code
 * violation groups to inspection or review types. Handlers fetch their working components from
 * CompList by stored IDs, wrap writes in the component's own transaction, and show failures in
 * message or error boxes instead of throwing. Popups come in opener/callback pairs that share the
 * calling control's ID through the session key SessionPopupSource. Tree changes reach the client
 * as commands added to the page, and "CurrentPage" state tells later callbacks which page to
 * reopen.
 */
#region Using Directives

using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using CDRCommonApplet;
using Welririx.CDR;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;


#endregion

namespace Welririx.CDR.Use
{
    public partial class UseProcessManagerApplet : CDRProcessManagerAppletBase
    {
        #region Fee Schedule

        /// <summary>
        /// Adds the fee group held in CompList under m_FeeGroup, commits it, and repopulates the
        /// fee schedules node so the new group appears. The tree state is only checked for null;
        /// the node that gets refreshed is always m_FEESCHEDULES_ID, not the tree's action node.
        /// IsClean is set only after a successful commit and refresh.
        /// </summary>
        public Result SaveFeeGroup()
		{
			Result		result = Result.Success;
			IFeeGroup	FeeGroup = null;
		    
			try
			{
				TreeSelectionState treestate;
				string actNodeId;
		               
				treestate = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				
				if (treestate == null)
					return result;               

				// The parent node is the fixed fee schedules node, because a new group is a child
				// of it whatever node was clicked.
				actNodeId = (string) m_FEESCHEDULES_ID;
				
				FeeGroup = (IFeeGroup)CompList.GetByID(m_FeeGroup);
				if(FeeGroup != null)
				{
					FeeGroup.BeginTransaction();
					result = FeeGroup.Add();

					if (result.IsSuccess)
					{
						FeeGroup.CommitTransaction();

						result = PopulateChildNodes(actNodeId);

						IsClean = true;
					}
					else
					{
						// A failed Add rolls back and keeps the failing result, so the caller sees
						// the failure as well as the message.
						FeeGroup.RollBackTransaction();
						OpenMessageBox("Failed to add a new fee group.");
					}

				}

				//Saving the page for callback reason so that while doing update a right page is opened
				SaveStateValue("CurrentPage", "UseFeeScheduleTree.aspx");
				
			}
			catch(Exception e)
			{
				// Rolls back only if the component was fetched, since the exception may come
				// before BeginTransaction.
				if (FeeGroup != null) FeeGroup.RollBackTransaction();
				OpenErrorBox(e);
			}

			return result;
		}
		
		/// <summary>
		/// Deletes the fee group behind the tree's action node and removes that node from the
		/// client tree. It refuses when CheckFeeNodes reports child fee nodes, so fees are never
		/// deleted along with their group. The group is loaded into a new component before the
		/// delete, so the cached edit component is left alone.
		/// </summary>
		public Result OnDeleteFeeGroup()
		{
		    
            Result		result = Result.Success;            
			IFeeGroup	FeeGroup = null;
			
			try
			{
				TreeSelectionState treestate;
				string actNodeId;
                               
				treestate = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				
				if (treestate == null)
					return result;               

				actNodeId = treestate.ActionNodeId;

				if (CheckFeeNodes(actNodeId) == true)
				{
					// Returns Success after the message, so callers treat the refusal as handled
					// rather than failed.
					OpenMessageBox("Remove the children nodes before deleting this fee group.");
					return result;
				}				
								
				FeeGroup = (IFeeGroup)NewComponent("Welririx.CDR.Use.FeeGroup");
		
				if(FeeGroup != null)
				{

					// Node IDs carry the group code followed by "@FS"; for "RES01@FS" the code
					// becomes "RES01". An ID without "@FS" makes LastIndexOf return -1, Substring
					// throws, and the catch shows an error box.
					FeeGroup.Code = actNodeId.Substring(0, actNodeId.LastIndexOf("@FS"));
					result = FeeGroup.LoadByID();
					
					// Both checks are needed because a load that finds no row can still count as
					// success.
					if(result.IsSuccess && result != Result.NoDataFound)
					{
						FeeGroup.BeginTransaction();
						result = FeeGroup.Delete();				

						if (result.IsSuccess)
						{
							FeeGroup.CommitTransaction();	
		
							// The node is removed on the client only after the commit, so the tree
							// never drops a group that is still stored.
							Page.AddCommand(new CmdTreeDeleteNode(m_PROCESSMANAGER_TREE_ID, actNodeId));									
						}
						else
						{
							FeeGroup.RollBackTransaction();
							OpenMessageBox("Failed to delete the selected fee group.");
						}
					}
					else
					{
						OpenMessageBox("Couldn't find the selected fee group in the system.");
					}
				}
				
			
			}
			catch (Exception e)
			{
				if (FeeGroup != null) FeeGroup.RollBackTransaction();
				OpenErrorBox(e);
			}
			return result;
		}

		/// <summary>
		/// Opens the fee group edit page in update mode for the tree's action node. Groups that
		/// still have fees cannot be edited here. The cached m_FeeGroup component is loaded with
		/// the selected code first, so the modal page edits that same instance and UpdateFeeGroup
		/// can later save it.
		/// </summary>
		public Result OnUpdateFeeGroup()
		{
		    
            Result		result = Result.Success;
	            
			
			try
			{
				TreeSelectionState treestate;
				string actNodeId;
                               
				treestate = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				
				if (treestate == null)
					return result;               

				actNodeId = treestate.ActionNodeId;

				if (CheckFeeNodes(actNodeId) == true)
				{
					OpenMessageBox("The selected fee group has fee(s)");
					return result;
				}				
				
				IFeeGroup FeeGroup = (IFeeGroup)CompList.GetByID(m_FeeGroup);
		
				if(FeeGroup != null)
				{
					FeeGroup.Code = actNodeId.Substring(0, actNodeId.LastIndexOf("@FS"));
					result = FeeGroup.LoadByID();
					
					if(result.IsSuccess && result != Result.NoDataFound)
					{
						// These state values must be set before the window opens, because the
						// modal page reads them to pick its page and mode.
						SaveStateValue("CurrentPage", "UseFeeGroup.aspx");
						SaveStateValue("CurrentMode", "Update");			
						result = OpenModalWindow(PagePath + "/UseFeeGroup.aspx",800,636,"Fee Group");

					}
					else
					{
						OpenMessageBox("Failed to load the selected fee group");
					}
				}
			
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return result;
		}

		/// <summary>
		/// Saves the edited fee group from CompList and swaps its tree node for one with the new
		/// label. The old node is deleted and a new one added, not renamed in place. The label is
		/// code plus description, e.g. Code "RES" and Description "Residential" give "RES -
		/// Residential", and an empty description gives just "RES".
		/// </summary>
		public Result UpdateFeeGroup()
		{
		    
            Result		result = Result.Success;
			IFeeGroup	FeeGroup = null;
	            
			
			try
			{
				TreeSelectionState treestate;
				string actNodeId;
                               
				treestate = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				
				if (treestate == null)
					return result;               

				actNodeId = treestate.ActionNodeId;
				
				FeeGroup = (IFeeGroup)CompList.GetByID(m_FeeGroup);
		
				if(FeeGroup != null)
				{
					FeeGroup.BeginTransaction();
					result = FeeGroup.Update();				

					if (result.IsSuccess)
					{
						FeeGroup.CommitTransaction();

						// Deleting by the old action node ID before re-adding keeps the tree free
						// of a duplicate node for the same group.
						Page.AddCommand(new CmdTreeDeleteNode(m_PROCESSMANAGER_TREE_ID, actNodeId));

						string grpInfo;

						grpInfo = "";

						if (FeeGroup.Description.Length > 0)
						{
							grpInfo = FeeGroup.Code + " - " + FeeGroup.Description;
						}
						else
						{
							grpInfo = FeeGroup.Code;
						}

						AddFeeGroupTreeCommands(grpInfo, FeeGroup.Code);

						IsClean = true;
					}
					else
					{
						FeeGroup.RollBackTransaction();
						OpenMessageBox("Failed to update the fee group");
					}
				}			     

				//Saving the page for callback reason so that while doing update a right page is opened
				SaveStateValue("CurrentPage", "UseFeeScheduleTree.aspx");
			}
			catch (Exception e)
			{
				if (FeeGroup != null) FeeGroup.RollBackTransaction();
				OpenErrorBox(e);
			}
			
			return result;

		}

		/// <summary>
		/// Maps the "CurrentPage" state value to a fee class by exact page name:
		/// "UseFeeAtCost.aspx" gives AtCost, and so on. Any other page leaves 0, the enum's zero
		/// value. The state must hold a string, since CompareTo is called on it and a null value
		/// throws.
		/// </summary>
		private ApplicationFeeType GetFeeTypeClass()
		{
			ApplicationFeeType feeClass=0;

			string stateVal = (string)GetStateValue("CurrentPage");

					if(stateVal.CompareTo("UseFeeStandard.aspx") == 0)
						feeClass=ApplicationFeeType.Standard;
					else if(stateVal.CompareTo("UseFeeAtCost.aspx") == 0)
						feeClass=ApplicationFeeType.AtCost;
					else if(stateVal.CompareTo("UseFeeInitialDeposit.aspx") == 0)
						feeClass=ApplicationFeeType.InitialDeposit;
					else if(stateVal.CompareTo("UseFeeAdditionalDeposit.aspx") == 0)
						feeClass=ApplicationFeeType.AdditionalDeposit;
			return feeClass;
		}

		/// <summary>
		/// Opens the fee library popup filtered by product family, the fee class of the current
		/// page, and whatever code and description the user has typed so far. The closed event goes
		/// to OnFeeLibraryPopupClosed.
		/// </summary>
		public Result OnFeeLibraryPopup()
		{
			Result		result = Result.Success;

			string code = "";
			string descr = "";

			ApplicationFeeType feeClass = GetFeeTypeClass();

			code=(string) GetControlValContaining("ebFeeCode");
			descr=(string) GetControlValContaining("ebFeeDescription");

			result = CallChildApplet("Welririx.CDR.FeeLibraryPopupApplet",new EventDelegate(OnFeeLibraryPopupClosed),CDRProductFamily.Use, feeClass, code, descr);

			return result;
		}

		/// <summary>
		/// Applies the fee library entry picked in the popup to the fee being edited. The popup
		/// passes a GridState as its first value, and its SelectedKey is parsed as an int fee type
		/// key and loaded into the m_FeeTypeLib component. Code and description are copied to the
		/// edit boxes, and the loaded type is attached to the m_FeeType fee. A closed popup with no
		/// selection changes nothing and returns Success.
		/// </summary>
		public Result OnFeeLibraryPopupClosed(params object[] val)
		{
			Result result = Result.Success;

			Welririx.CDR.IFeeType feeType = (Welririx.CDR.IFeeType)CompList.GetByID(m_FeeTypeLib);
			IFeeType fee = (IFeeType)CompList.GetByID(m_FeeType); 

			// Clears the popup source key so a later popup callback does not see a stale source
			// control.
			if (VContext.Session[this.SessionPopupSource] != null)
			{
				string source = (string)VContext.Session[this.SessionPopupSource];
				VContext.Session.Remove(this.SessionPopupSource);
			}

			if (val != null && val.Length > 0 && val[0] is GridState)
			{
				GridState selectedFeeLib = val[0] as GridState;

				if (selectedFeeLib != null && selectedFeeLib.SelectedKey != null)
				{
					// Int32.Parse throws on a key that is not numeric, and this method has no
					// catch.
					feeType.FeeTypeKey = Int32.Parse(selectedFeeLib.SelectedKey.ToString());
					feeType.LoadByKey();

					result += SetControlValue("ebFeeCode", feeType.FeeCode);
					// The description is set only if setting the code worked, because result
					// accumulates both outcomes.
					if(result.IsSuccess) result += SetControlValue("ebFeeDescription", feeType.FeeDescription);
			
					fee.FeeLibraryType = feeType;

					// At-cost fees need their setup controls swapped once a library type is
					// attached.
					if(fee.FeeClass == ApplicationFeeType.AtCost)
						result += SwapAtCostSetup();
				}
			}

			return result;
		}


		#endregion

		#region CodeViolation X Inspection Type XRef

		/// <summary>
		/// Opens the inspection type picker for the current application type. It stores the ID of
		/// the control that raised the event under SessionPopupSource so the callback knows where
		/// to write the choice. Without an ApplicationType component in CompList no popup opens and
		/// a message is shown.
		/// </summary>
		public Result CVInspTypePopup()
		{
			Result result = Result.Success;

			IApplicationType appComp = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
			if (appComp != null)
			{
				int appTypeKey = appComp.ApplicationTypeKey;

				this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;

				result = CallChildApplet("Welririx.CDR.Use.UseInspectionTypePopupApplet", new EventDelegate(CVInspTypePopupClosed), true, appTypeKey);

			}
			else
			{
				OpenMessageBox("Unable to load ApplicationType component.");
			}
			return result;
		}

		/// <summary>
		/// Handles the inspection type picker closing. It runs only when the popup returned a
		/// GridState and this applet set the session source, and it removes that key at once. With
		/// selected rows, each cell bound to "InspectionType.Code" fills the source control, but
		/// only when that control's ID ends in "gcInspType". Each cell bound to a name ending in
		/// "TypeKey" sets the inspection type key on the cached link component and re-registers it
		/// under m_InspTypeCVGroupId. When several rows are selected, the last row's key is the one
		/// kept. With no selected rows, the SelectedKey is written into the source control.
		/// </summary>
		public Result	CVInspTypePopupClosed(params object[]	info)
		{
			if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[this.SessionPopupSource] != null)
			{
				string source = (string)VContext.Session[this.SessionPopupSource];
				this.VContext.Session.Remove(this.SessionPopupSource);

				GridState selectedIPs = info[0] as GridState;

				if (selectedIPs != null)
				{
					if (selectedIPs.SelectedRows.Count > 0)
					{
						IInspectionTypeCodeViolationGroup cVxInsTyp = (IInspectionTypeCodeViolationGroup)CompList.GetByID(m_InspTypeCVGroupId);
						if (cVxInsTyp == null)
						{	
							cVxInsTyp = (IInspectionTypeCodeViolationGroup)NewComponent("Welririx.CDR.Use.InspectionTypeCodeViolationGroup",CurrentUser);
						}
						if (cVxInsTyp != null)
						{
							// The link component is cleared first so values from a previous pick
							// do not mix with this selection.
							cVxInsTyp.Clear();
							
							foreach (GridState.GridRow gridRow in selectedIPs.SelectedRows)
							{
								foreach (GridState.GridCell gridCell in gridRow.Cells)
								{
									if (gridCell.Column.ID != null)
									{
										if (gridCell.Column.Bind.CompareTo("InspectionType.Code") == 0 && source.EndsWith("gcInspType"))
										{
											SetControlValue(source, gridCell.Value.ToString());
										}
										else if (gridCell.Column.Bind.EndsWith("TypeKey"))
										{
											cVxInsTyp.InspectionType.InspectionTypeKey = int.Parse(gridCell.Value.ToString());
											CompList.Add(cVxInsTyp,m_InspTypeCVGroupId);
										}
									}								
								}
							}
						}
						else
						{
							OpenMessageBox("Could not load InspectionTypeCodeViolationGroup component.");
						}
					}
					else if (selectedIPs.SelectedKey != null)
					{
						return SetControlValue(source, Converter.CastToString(selectedIPs.SelectedKey));
					}
				}
			}

			return Result.Success;
		}
	
		/// <summary>
		/// Adds one inspection type to code violation group link from the single row just added to
		/// grid grInspTypeCVGrps. The steps for the row run in order: copy the effective and expiry
		/// dates, resolve the inspection type within the application type in "AppTypeKey" state,
		/// load the code violation group by code, and add the link only when doesInspLinkExist
		/// returns 0. The transaction commits only if the last result is success and not
		/// NoDataFound, and is rolled back otherwise. The collection is then reloaded and the grid
		/// refreshed either way.
		/// </summary>
		public Result InspCVGrpAdd()
		{
			Result result = Result.Success;

			IInspectionTypeCodeViolationGroup cvInspType = (IInspectionTypeCodeViolationGroup)CompList.GetByID(m_InspTypeCVGroupId);
			if (cvInspType == null)	
			{
				cvInspType = (IInspectionTypeCodeViolationGroup)NewComponent("Welririx.CDR.Use.InspectionTypeCodeViolationGroup",CurrentUser);
			}
			IInspectionTypeCodeViolationGroupCollection cvInspTypeColl = (IInspectionTypeCodeViolationGroupCollection) CompList.GetByID(m_InspTypeCVGroupCollId);

			ICodeViolationGroup cvGrp = (ICodeViolationGroup)NewComponent("Welririx.CDR.Use.CodeViolationGroup",CurrentUser);
			if (cvInspType != null && cvInspTypeColl != null && cvGrp != null)
			{
				// The "AppTypeKey" state must hold an int; a missing value fails the unboxing and
				// lands in the outer catch.
				int	applTypeKey = (int)GetStateValue("AppTypeKey");
				int crossRefTypeKey=cvInspType.InspectionType.InspectionTypeKey;					
               
				try
				{
					GridState	gridcvInspIpTypeGrp=(GridState)GetControlValueContaining("grInspTypeCVGrps");
					// Exactly one added row is required. Zero rows or several rows fall to the
					// message below without starting a transaction.
					if (gridcvInspIpTypeGrp != null && gridcvInspIpTypeGrp.AddedRows.Count == 1)
					{
						cvInspType.BeginTransaction();
						try
						{
							string bindStr;

							foreach (GridState.GridRow row in gridcvInspIpTypeGrp.AddedRows)
							{
								// Dates are set through the grid column's Bind path, so the grid
								// defines which property of the link each column fills.
								bindStr=row.Cells["gcEffDate"].Column.Bind;
								result = cvInspType.SetProperty(bindStr, row.Cells["gcEffDate"].Value);

								bindStr=row.Cells["gcExpDate"].Column.Bind;
								result = cvInspType.SetProperty(bindStr, row.Cells["gcExpDate"].Value);

								cvInspType.InspectionType.Code = (string)row.Cells["gcInspType"].Value;
								cvInspType.InspectionType.ApplicationType.ApplicationTypeKey = applTypeKey;

								IInspectionType typComp = (IInspectionType)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.Use.InspectionType",null,this.CurrentUser);

								if (typComp != null)
								{
									typComp = cvInspType.InspectionType;
								}

								// ValidateInspectionType may replace typComp through ref. A
								// NoDataFound result means the type is not in this application
								// type or has expired.
								result = ValidateInspectionType(ref typComp, cvInspType.InspectionType.ApplicationType, false, "");
                                
								// This message is only a notice. The NoDataFound result is what
								// later stops the commit.
								if (result.IsNoDataFound)
								{
									OpenMessageBox("Unable to find " + (string)row.Cells["gcInspType"].Value + " Inspection type in this Application type. Or Inspection Type is expired.");
								}
								else
								{
									cvInspType.InspectionType = typComp;
								}
                                    
								if (result.IsSuccess && !result.IsNoDataFound)
								{
                                 
								cvGrp.Code = (string)row.Cells["gcCVGrp"].Value;
                                    
								result = cvGrp.Load();

								// A code violation group that cannot be found skips the link check
								// and the add.
								if (result.IsSuccess && result.IsNoDataFound)
								{
									OpenMessageBox("Unable to find Code Violation Group " + (string)row.Cells["gcCVGrp"].Value + ".");	
								}
								else
								{
								cvInspType.CodeViolationGroup.Code = (string)row.Cells["gcCVGrp"].Value;                                    
                                int linkExist;

								linkExist=doesInspLinkExist(cvInspType.InspectionType.InspectionTypeKey,cvInspType.CodeViolationGroup.Code);
                                
								// A nonzero key means the pair is already linked, so only a
								// message is shown and no second link is added.
								if (linkExist == 0)
								{
									result = cvInspType.Add();
								}
								else
								{
									OpenMessageBox("Unable to add Inspsection Type. The Inspection Type " + (string)row.Cells["gcInspType"].Value + " already exist in Code Violation Group " + (string)row.Cells["gcCVGrp"].Value + ".");	
								}
								}
								}
							}               
	       
							// Only the last result assigned decides between commit and rollback,
							// so the check reflects the final step that ran.
							if (result.IsSuccess && result.IsNoDataFound == false)
							{
								cvInspType.CommitTransaction();
							}
							else
							{
                                cvInspType.RollBackTransaction();
                            }
                            // Reloads from storage so the grid shows committed rows and drops the
                            // unsaved added row.
                            cvInspTypeColl.Clear();
							cvInspTypeColl.LoadByAppType(applTypeKey);
							gridcvInspIpTypeGrp.Refresh(true);
				
						}
						catch (Exception e)
						{
							cvInspType.RollBackTransaction();
							OpenErrorBox(e);
						}
					}
					else
					{
						OpenMessageBox("Unable to find grid or rows to add to grid.");
					}

				}
				catch (Exception	excp)
				{
					OpenErrorBox(excp);
				}
				// Clearing the cached link component keeps this row's values out of the next add
				// or update.
				cvInspType.Clear();
			}
			else
			{
				OpenMessageBox("Unable to load all components.");
			}

			return result;
		}

		/// <summary>
		/// Updates one link from the single edited row of grid grInspTypeCVGrps. It first clears
		/// the cached component, sets its key from column gcKey and loads it, then repeats the add
		/// path's steps: dates, inspection type validation, code violation group load and duplicate
		/// check. If no link has that key, "Record not found." is shown and the NoDataFound result
		/// leads to a rollback.
		/// </summary>
		public Result InspCVGrpUpdate()
		{
			Result result = Result.Success;

			IInspectionTypeCodeViolationGroup cvInspType = (IInspectionTypeCodeViolationGroup)CompList.GetByID(m_InspTypeCVGroupId);
			if (cvInspType == null)	
			{
				cvInspType = (IInspectionTypeCodeViolationGroup)NewComponent("Welririx.CDR.Use.InspectionTypeCodeViolationGroup",CurrentUser);
			}
			IInspectionTypeCodeViolationGroupCollection cvInspTypeColl = (IInspectionTypeCodeViolationGroupCollection) CompList.GetByID(m_InspTypeCVGroupCollId);

			ICodeViolationGroup cvGrp = (ICodeViolationGroup)NewComponent("Welririx.CDR.Use.CodeViolationGroup",CurrentUser);
			if (cvInspType != null && cvInspTypeColl != null && cvGrp != null)
			{
				int	applTypeKey = (int)GetStateValue("AppTypeKey");
				int crossRefTypeKey=cvInspType.InspectionType.InspectionTypeKey;					
               
				try
				{
					GridState	gridcvInspIpTypeGrp=(GridState)GetControlValueContaining("grInspTypeCVGrps");
					if (gridcvInspIpTypeGrp != null && gridcvInspIpTypeGrp.UpdatedRows.Count == 1)
					{
						cvInspType.BeginTransaction();
						try
						{
							string bindStr;

							foreach (GridState.GridRow row in gridcvInspIpTypeGrp.UpdatedRows)
							{

                            // Clearing before Load keeps values from an earlier row or pick out of
                            // the key-based lookup.
                            cvInspType.Clear();

							bindStr=row.Cells["gcKey"].Column.Bind;
                            result = cvInspType.SetProperty(bindStr, row.Cells["gcKey"].Value);

                            result = cvInspType.Load();
                                    
								if (result.IsSuccess && !result.IsNoDataFound)
								{							    
                    
							    bindStr=row.Cells["gcEffDate"].Column.Bind;
                                result = cvInspType.SetProperty(bindStr, row.Cells["gcEffDate"].Value);

							    bindStr=row.Cells["gcExpDate"].Column.Bind;
                                result = cvInspType.SetProperty(bindStr, row.Cells["gcExpDate"].Value);

                            cvInspType.InspectionType.Code = (string)row.Cells["gcInspType"].Value;
                            cvInspType.InspectionType.ApplicationType.ApplicationTypeKey = applTypeKey;
                            
                            IInspectionType typComp = (IInspectionType)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.Use.InspectionType",null,this.CurrentUser);

                            if (typComp != null)
                            {
                                typComp = cvInspType.InspectionType;
                            }

                            result = ValidateInspectionType(ref typComp, cvInspType.InspectionType.ApplicationType, false, "");
                                
                            if (result.IsNoDataFound)
                            {
                        	OpenMessageBox("Unable to find " + (string)row.Cells["gcInspType"].Value + " Inspection type in this Application type. Or Inspection Type is expired.");
                            }
                            else
                            {
                                cvInspType.InspectionType = typComp;
                            }
                                    
                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                 
                            cvGrp.Code = (string)row.Cells["gcCVGrp"].Value;
                                    
                            result = cvGrp.Load();

                            if (result.IsSuccess && result.IsNoDataFound)
                            {
                            	OpenMessageBox("Unable to find Code Violation Group " + (string)row.Cells["gcCVGrp"].Value + ".");	
                            }
                            else
                            {
                            cvInspType.CodeViolationGroup.Code = (string)row.Cells["gcCVGrp"].Value;                                    

                            int linkExist;

                            linkExist=doesInspLinkExist(cvInspType.InspectionType.InspectionTypeKey,cvInspType.CodeViolationGroup.Code);
                                
							// The row may keep its own pairing. For a row with gcKey 42, a lookup
							// of 42 means the link found is this same row and 0 means no link, so
							// both allow the update, while 57 means another row already holds the
							// pair. The cell value is unboxed as int, so gcKey must carry an int.
							if (linkExist == (int)row.Cells["gcKey"].Value || linkExist == 0) 
							{
                            result = cvInspType.Update();
							}
							else
							{
								OpenMessageBox("Unable to update Inspsection Type. The Inspection Type " + (string)row.Cells["gcInspType"].Value + " already exist in Code Violation Group " + (string)row.Cells["gcCVGrp"].Value + ".");	
							}
                            }
                            }
								}
								else
								{
									OpenMessageBox("Record not found.");
								}
							}               
	       
							if (result.IsSuccess && result.IsNoDataFound == false)
							{
								// Unlike the add path, the commit's own result is returned, so a
								// failed commit reaches the caller.
								result = cvInspType.CommitTransaction();
							}
							else
							{
                                cvInspType.RollBackTransaction();
                            }
                            cvInspTypeColl.Clear();
							cvInspTypeColl.LoadByAppType(applTypeKey);
							gridcvInspIpTypeGrp.Refresh(true);
				
						}
						catch (Exception e)
						{
							cvInspType.RollBackTransaction();
							OpenErrorBox(e);
						}
					}
					else
					{
						OpenMessageBox("Unable to find grid, or row to add to grid.");
					}

				}
				catch (Exception	excp)
				{
					OpenErrorBox(excp);
				}
				cvInspType.Clear();
			}
			else
			{
				OpenMessageBox("Unable to load all components.");
			}

			return result;
		}

		/// <summary>
		/// Looks up the link for an inspection type key and code violation group code in a fresh
		/// component, so cached components are untouched. It returns the link's
		/// InspectionTypeCodeViolationGroupKey after LoadByID, which callers read as "no link" when
		/// it is 0. The lookup result itself is ignored, and only the key is returned.
		/// </summary>
		public int doesInspLinkExist(int typeKey, string cvGroup)
		{
			IInspectionTypeCodeViolationGroup chkCodeCompVio=(IInspectionTypeCodeViolationGroup)NewComponent("Welririx.CDR.Use.InspectionTypeCodeViolationGroup",CurrentUser);
			chkCodeCompVio.CodeViolationGroup.Code=cvGroup; 
			chkCodeCompVio.CodeViolationGroup = chkCodeCompVio.CodeViolationGroup;
			chkCodeCompVio.InspectionType.InspectionTypeKey = typeKey;
			chkCodeCompVio.InspectionType = chkCodeCompVio.InspectionType;
			chkCodeCompVio.LoadByID();

			return chkCodeCompVio.InspectionTypeCodeViolationGroupKey;
		}
        #endregion

        #region CodeViolation X Review Type XRef

        /// <summary>
        /// Opens the review type picker for the current application type, storing the calling
        /// control's ID under SessionPopupSource the same way as the inspection type opener.
        /// </summary>
        public Result CVReviewTypePopup()
        {
            Result result = Result.Success;

            IApplicationType appComp = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
            if (appComp != null)
            {
                int appTypeKey = appComp.ApplicationTypeKey;

                this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;

                result = CallChildApplet("Welririx.CDR.Use.UseReviewTypePopupApplet", new EventDelegate(CVReviewTypePopupClosed), true, appTypeKey);

            }
            else
            {
                OpenMessageBox("Unable to load ApplicationType component.");
            }
            return result;
        }

        /// <summary>
        /// Handles the review type picker closing, in the same way as the inspection type callback
        /// but for review types. Cells bound to "ReviewType.Code" fill the source control only when
        /// its ID ends in "gcReviewType". Cells bound to a name ending in "TypeKey" set the review
        /// type key on the cached link under m_ReviewTypeCVGroupId, and the last selected row wins.
        /// With no selected rows, the SelectedKey is written into the source control.
        /// </summary>
        public Result CVReviewTypePopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[this.SessionPopupSource] != null)
            {
                string source = (string)VContext.Session[this.SessionPopupSource];
                this.VContext.Session.Remove(this.SessionPopupSource);

                GridState selectedIPs = info[0] as GridState;

                if (selectedIPs != null)
                {
                    if (selectedIPs.SelectedRows.Count > 0)
                    {
                        IReviewTypeCodeViolationGroup cVxRevTyp = (IReviewTypeCodeViolationGroup)CompList.GetByID(m_ReviewTypeCVGroupId);
                        if (cVxRevTyp == null)
                        {
                            cVxRevTyp = (IReviewTypeCodeViolationGroup)NewComponent("Welririx.CDR.Use.ReviewTypeCodeViolationGroup", CurrentUser);
                        }
                        if (cVxRevTyp != null)
                        {
                            // Cleared so a review type key from an earlier pick cannot survive
                            // this selection.
                            cVxRevTyp.Clear();

                            foreach (GridState.GridRow gridRow in selectedIPs.SelectedRows)
                            {
                                foreach (GridState.GridCell gridCell in gridRow.Cells)
                                {
                                    if (gridCell.Column.ID != null)
                                    {
                                        if (gridCell.Column.Bind.CompareTo("ReviewType.Code") == 0 && source.EndsWith("gcReviewType"))
                                        {
                                            SetControlValue(source, gridCell.Value.ToString());
                                        }
                                        else if (gridCell.Column.Bind.EndsWith("TypeKey"))
                                        {
                                            cVxRevTyp.ReviewType.ReviewTypeKey = int.Parse(gridCell.Value.ToString());
                                            CompList.Add(cVxRevTyp, m_ReviewTypeCVGroupId);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            OpenMessageBox("Could not load ReviewTypeCodeViolationGroup component.");
                        }
                    }
                    else if (selectedIPs.SelectedKey != null)
                    {
                        return SetControlValue(source, Converter.CastToString(selectedIPs.SelectedKey));
                    }
                }
            }

            // Returns Success whether or not anything was applied, so a cancelled or foreign popup
            // is not reported as a failure.
            return Result.Success;
        }

        #endregion
    }
}
