/*
 * Handles periodic inspection schedule setup from the process manager tree, plus lookup popups for
 * penalty code, bill type and category. Tree node IDs carry the keys. AddInspectionScheduleNode
 * builds "SCAT_" and "SSL_" nodes, and LoadInspectionSchedulesGrid and the create and edit
 * handlers parse them back. The create and edit handlers share one schedule component, kept in
 * CompList under m_InspectionScheduleSetupCompId, which is cleared or created before use and then
 * handed to the edit child applet. When that applet closes, InspectionScheduleAppletClosed reloads
 * the schedule collection and refreshes its grid. Each popup opener passes a close callback that
 * writes the selection back into a control or a CompList component.
 */
using System;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Billing;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// UseProcessManagerApplet Description for CDRUse.
	/// </summary>
	public partial class UseProcessManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
	{
		#region Local Constants

		


		#endregion

		#region Type Declarations

		/// <summary>
		/// Node kinds and page states for the application tree pages; none of them is referenced by
		/// the members here.
		/// </summary>
		enum DetailsParentNodeType
		{
			ApplicationTypeNode = 0,
			ProcessStateNode = 1,
		}

		enum ApplicationCurrentPage
		{
			ApplicationTree = 0,
			ApplicationType = 1,
			Category = 2
		}
		
		enum ApplicationPageMode
		{
			Add				= 0,
			Update			= 1,
			Delete			= 2
		}
		#endregion

		public Result OnCreateInspectionSchedule()
		{
			Result result = Result.Success;
			bool isHandled=false;
			// A key of 1 means no value: the process state is loaded only when subTypeKey ends up
			// greater than 1.
			int subTypeKey=1;
			int apTypeKey=1;

			TreeSelectionState sel = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
			if (sel == null)
			{
				return result;
			}

			string actionNodeID = sel.ActionNodeId;
            // A "SCAT_" id holds the application type key between the prefix and "@AT", so
            // "SCAT_12@AT" gives 12; isHandled stays false for these nodes.
            if (actionNodeID.StartsWith("SCAT_"))
            {
                apTypeKey = int.Parse(actionNodeID.Substring(5, actionNodeID.LastIndexOf("@AT") - 5));
            }
            else
            {
                // Any other id is treated as an "SSL_" node; "SSL_42@17" has its last "@" at index
                // 6, so Substring(4, 2) gives application type 42.
                isHandled = true;
                apTypeKey = int.Parse(actionNodeID.Substring(4, actionNodeID.LastIndexOf("@") - 4));

                // The process state key follows the last "@"; "SSL_42@17" yields 17.
                if (actionNodeID.LastIndexOf("@") < actionNodeID.Length - 1)
                {
                    subTypeKey = int.Parse(actionNodeID.Substring(actionNodeID.LastIndexOf("@") + 1));
                }
            }
                
			// The component is reused when CompList already holds it, and cleared so values from
			// an earlier schedule don't carry over. Otherwise a new one is registered under the
			// same id for later calls.
			IPeriodicInspectionScheduleSetup schedule = CompList.GetByID(m_InspectionScheduleSetupCompId) as IPeriodicInspectionScheduleSetup;

			if(schedule != null)
			{
				schedule.Clear();
			}
			else
			{
				schedule = ServerApplication.NewComponent(typeof(PeriodicInspectionScheduleSetup).FullName, null, CurrentUser) as IPeriodicInspectionScheduleSetup;
				CompList.Add(schedule, m_InspectionScheduleSetupCompId);
			}

			// NewComponent is cast with "as", so a failed creation leaves schedule null, and the
			// method returns Success without opening anything.
			if (schedule != null)
			{
				#region Set up schedule

				schedule.ApplicationType.ApplicationTypeKey = apTypeKey;
    
				// From here on, result carries the outcome of the last load, and the child applet
				// opens only if every load succeeded.
				result = schedule.ApplicationType.Load();

				if ( result.IsSuccess )
				{
					if(subTypeKey > 1)
					{
						schedule.AddOnProcessState.ProcessStateKey = subTypeKey;
						result = schedule.AddOnProcessState.Load();
					}
				}
				#endregion

				if ( result.IsSuccess )
				{
					// The prepared schedule and the isHandled flag go to the edit applet;
					// InspectionScheduleAppletClosed runs when it closes.
					result = CallChildApplet("Welririx.CDR.Use.UseInspectionScheduleEditApplet", new EventDelegate(InspectionScheduleAppletClosed), schedule, isHandled);
				}
			}

			return result;
		}

		/// <summary>
		/// Ignores the returned values and reloads the whole collection, so the grid shows saved
		/// changes. Nothing is refreshed, and Success is returned, when the collection is not in
		/// CompList.
		/// </summary>
		public Result InspectionScheduleAppletClosed(params object[] val)
		{
			Result result = Result.Success;

			IPeriodicInspectionScheduleSetupCollection collection = CompList.GetByID(m_InspectionScheduleSetupCollCompId) as IPeriodicInspectionScheduleSetupCollection;
			if (collection != null)
			{
				result = collection.Load();

				if ( result.IsSuccess )
				{
					GridState grid = FindGridState("gridInspectionSchedules");
					if (grid != null)
					{
						result = grid.Refresh(true);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// val[0] must be a boxed int schedule key, because the unboxing cast throws otherwise.
		/// With no arguments, nothing is loaded and Success is returned.
		/// </summary>
		public Result OnEditInspectionSchedule(params object[] val)
		{
			Result result = Result.Success;

			bool isHandled=false;
			TreeSelectionState sel = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
			if (sel == null)
			{
				return result;
			}

			string actionNodeID = sel.ActionNodeId;
			// As in OnCreateInspectionSchedule, isHandled is true for every node that is not a
			// "SCAT_" node.
			if (!actionNodeID.StartsWith("SCAT_"))
			{
				isHandled = true;
			}

            IPeriodicInspectionScheduleSetup schedule = CompList.GetByID(m_InspectionScheduleSetupCompId) as IPeriodicInspectionScheduleSetup;

            if (schedule != null)
            {
                schedule.Clear();
            }
            else
            {
                schedule = ServerApplication.NewComponent(typeof(PeriodicInspectionScheduleSetup).FullName, null,CurrentUser) as IPeriodicInspectionScheduleSetup;
				CompList.Add(schedule, m_InspectionScheduleSetupCompId);
            }
            
			if (schedule != null && val.Length > 0)
            {
				schedule.PeriodicInspectionScheduleSetupKey = (int)val[0];

				result = schedule.LoadByKey();

				// A key with no stored row opens no dialog and returns the load result as it is.
				if (result.IsSuccess && !result.IsNoDataFound)
				{
					result = CallChildApplet("Welririx.CDR.Use.UseInspectionScheduleEditApplet", new EventDelegate(InspectionScheduleAppletClosed), schedule,isHandled);
				}
			}

			return result;
		}
		#region AddTreeNode
		/// <summary>
		/// Adds one "Periodic Inspection Schedules" child under nodeID, but only when the user has
		/// the schedule view access. Two commands are queued for it: add the node, then mark it as
		/// having no children.
		/// </summary>
		private Result AddInspectionScheduleNode(int dApTypeKey,int dProcStateKey, string nodeID)
		{
			Result result = Result.Success;
			try
			{
                if (CurrentUser.HasAccess(nAccIDPeriodicSchedView))
                {
                    // Under the parent process state, the new id is "SCAT_" plus nodeID without
                    // its first four characters, which is the form OnCreateInspectionSchedule
                    // parses.
                    if (dProcStateKey == (int)DefaultProcessStates.Parent)
                    {
                        TreeNodeWeb web = new TreeNodeWeb("SCAT_" + nodeID.Substring(4), "Periodic Inspection Schedules");
                        web.IconUrl = "none";

                        Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, web, true));
                        Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "SCAT_" + nodeID.Substring(4)));
                    }
                    else
                    {
                        // Under any other state, the id encodes both keys; application type 42 and
                        // state 17 give "SSL_42@17".
                        string subNodeID = "SSL_" + dApTypeKey.ToString() + "@" + dProcStateKey.ToString();
                        TreeNodeWeb subWeb = new TreeNodeWeb(subNodeID, "Periodic Inspection Schedules");
                        subWeb.IconUrl = "none";
                        Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, subWeb, true));
                        Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, subNodeID));
                    }
                }

				return result;
			}
			catch(Exception exc)
			{
				OpenErrorBox(exc);
				return result;
			}
		}
		#endregion AddNode

		#region Load Inspection Schedules
		/// <summary>
		/// Populate the inspection schedule grid. Called by LoadGeneral Method
		/// </summary>
		/// <param name="nodeID"></param>
		/// <param name="bHandled"></param>
		private void LoadInspectionSchedulesGrid(string nodeID, out bool bHandled)
		{
			// bHandled is set before any work, so the caller sees the node as handled even when an
			// exception is caught below.
			bHandled = true;

			try
			{
				// Only "SSL_" nodes show schedules; every other node falls through to the
				// application types grid.
				if (nodeID.StartsWith("SSL_"))
				{
					IPeriodicInspectionScheduleSetupCollection collection = CompList.GetByID(m_InspectionScheduleSetupCollCompId) as IPeriodicInspectionScheduleSetupCollection;
					if (collection != null)
					{
						collection.Clear();
					}
					else
					{
						collection = ServerApplication.NewComponent(typeof(PeriodicInspectionScheduleSetupCollection).FullName, null, CurrentUser) as IPeriodicInspectionScheduleSetupCollection;
						CompList.Add(collection, m_InspectionScheduleSetupCollCompId);
					}
					
					if (collection != null)
					{
						// Stores the schedule component id under the "PROCESSSTATE" state key.
						SaveStateValue("PROCESSSTATE", m_InspectionScheduleSetupCompId);

						// Same "key after the last @" rule as in OnCreateInspectionSchedule; with
						// nothing after it, the parent process state is used.
						if (nodeID.LastIndexOf("@") < nodeID.Length - 1)
						{
							collection.AddOnProcessState = int.Parse(nodeID.Substring(nodeID.LastIndexOf("@") + 1));
						}
						else
						{
							collection.AddOnProcessState = (int)DefaultProcessStates.Parent;
						}
						// The collection loads the schedules for the process state set just above.
						collection.Load();
					
						CmdSwapView to_cmdContentTreeDetailSV;
						// Replaces the "uccTypes" content with the schedule grid control.
						SwapView("uccTypes", this.PagePath + "/UseInspectionSchedulesGrid.ascx", out to_cmdContentTreeDetailSV);
					}
					else
					{
						OpenMessageBox("Failed to create PeriodicInspectionScheduleCollection component.");
					}
				}
				else 
				{
					CmdSwapView to_cmdContentTree;
					SwapView("uccTypes", PagePath + "/UseApplicationTypesGrid.ascx", out to_cmdContentTree);
				}
			}
			catch(Exception exc)
			{
				OpenErrorBox(exc);
			}
		}

		#endregion

		#region Penalty Code
		
		/// <summary>
		/// Open PenaltyCodePopupApplet
		/// </summary>
		/// <returns></returns>
		public Result OnPenaltyCodePopupOpen()
		{
			Result result = Result.Success;
			// The current value of the code control is passed to the popup as a string.
			result = result +
				CallChildApplet(m_PenaltyAssessmentCode_POPUPApplet, 
				new EventDelegate(OnPenaltyCodePopupClose),
				Converter.CastToString(GetControlValueContaining(m_CODEControl)));
			return result;
		}

		/// <summary>
		/// Worker Method - Handle popped up PenaltyCode applet's close event
		/// </summary>
		/// <param name="p_objGridState">returned grid state from popup applet -> PenaltyCodePopupApplet </param>
		/// <returns>sucess if nothing is wrong</returns>
		public Result OnPenaltyCodePopupClose(params object[] p_objGridState)
		{
			Result result = Result.Success;
			if (p_objGridState != null && p_objGridState.Length > 0)
			{
				// The cast throws if the first element is not a GridState, and only the first
				// selected row's "PenaltyCode.Code" cell is copied back.
				GridState gridState = (GridState)p_objGridState[0];
				if (gridState.SelectedRows.Count > 0)
				{					
					SetControlValueContaining(m_CODEControl, Converter.CastToString(gridState.SelectedRows[0].Cells["PenaltyCode.Code"].Value));
				}
			}
			return result;
		}

		#endregion

		#region BillType
		/// <summary>
		/// Open Bill Type Popup
		/// </summary>
		/// <returns></returns>
		public Result OnBillTypePopup()
		{
			Result result = Result.Success;
			result = CallChildApplet("Welririx.CDR.BillTypePopupApplet", 
				new EventDelegate(OnBillTypePopupClose), true);
			return result;
		}

		/// <summary>
		/// Handle popped up Bill Type applet's close event
		/// Populate seleted bill type in popup applet onto control
		/// </summary>
		/// <param name="val">returned grid state from popup applet</param>
		/// <returns>sucess if nothing is wrong</returns>
		public Result OnBillTypePopupClose(params object[] val)
		{
			Result result = Result.Success;

			//  Validate input parameters
			if (val == null || val.Length == 0 || !(val[0] is GridState))
			{
				return result;
			}

			GridState grdBill = val[0] as GridState;

			//  Check that there is a bill type object selected
			if (grdBill == null || grdBill.SelectedRows.Count == 0)
			{
				return result;
			}
			// Both components come from CompList; billType is reloaded for each matching key.
			IApplicationType applicationType = CompList.GetByID(m_AppTypeCompId) as IApplicationType;
			IBillType billType = CompList.GetByID(m_BillTypeCompId) as IBillType;

		    // Every selected row is scanned for the cell bound to "BillType.BillTypeKey", so with
		    // several rows the last key greater than 1 is the one left on the application type.
		    foreach (GridState.GridRow row in grdBill.SelectedRows)
			{
				foreach (GridState.GridCell gridCell in row.Cells)
				{
					if (gridCell.Column.ID != null && 
						gridCell.Column.Bind.CompareTo("BillType.BillTypeKey") ==0)
					{
						//  Get the processed bill type key from the grid state
						int iBillTypeKey = int.Parse(gridCell.Value.ToString());

						#region Process Bill Type Key

						//  Only process a bill type if a bill is being activated
						if (iBillTypeKey > 1)
						{
							//  Get a bill type object and load based on bill type key
							if (applicationType != null)
							{
								// The key is applied only when the application type component
								// exists.
								billType.BillTypeKey = iBillTypeKey;

								billType.LoadByKey();

								//  Update the application type bill type
								applicationType.BillTypeKey = iBillTypeKey;
							}
						}
						#endregion
					}
				}
			}
			
			return result;
		}
		#endregion

		#region Category
		/// <summary>
		/// Open Category Popup
		/// </summary>
		/// <returns></returns>
		public Result OnCategoryPopup()
		{
			Result result = Result.Success;
			result = result +
				CallChildApplet("Welririx.CDR.Use.CategoryLookupApplet", 
				new EventDelegate(OnCategoryPopupClose), true);

			return result;
		}
        
		/// <summary>
		/// Handle popped up Category applet's close event
		/// Populate seleted category in popup applet into page's application type object
		/// </summary>
		/// <param name="val">returned category from popup applet</param>
		/// <returns>sucess if nothing is wrong</returns>
		public Result OnCategoryPopupClose(params object[] val)
		{
			Result result = Result.Success;

			//  Validate input parameters
			if (val == null || val.Length == 0 || !(val[0] is string))
			{
				return result;
			}

			//  Get the selected category from the popup result
			string strCategory = val[0] as string;

			//  check that there is a category selected
			if (strCategory == null || strCategory.Length == 0)
			{
				return result;
			}

			//  Check for top node, user selected Application Type as a Category
			if (strCategory.Equals(m_ROOT_ID))
			{
				// Picking the root clears the category: the name goes to the string default and
				// the key to 1, the same no-value key used elsewhere here.
				IApplicationType applicationType = CompList.GetByID(m_AppTypeCompId)
					as IApplicationType;

				if (applicationType != null)
				{
					applicationType.ApplicationTypeCategory.CategoryName = 
						NullDefault.StringDefault;
					applicationType.ApplicationTypeCategory.ApplicationTypeCategoryKey = 1;
				}
				else
				{
					// The error result is returned at once and replaces any earlier result.
					return new Result(AppletResultCodes.NULLComplist, ResultSeverity.Error,
						"Not able to retrive an ApplicationType object from a complist in function OnCategoryPopupClose()");
				}
			}
			else
			{
				//  Get a new category
				IApplicationTypeCategory category = ServerApplication.NewComponent(typeof(ApplicationTypeCategory).FullName,
					null, CurrentUser) as IApplicationTypeCategory;

				if (category != null)
				{
					//  Set the category key
					category.ApplicationTypeCategoryKey = int.Parse(strCategory);

					//  call load by key
					result = result + category.LoadByKey();

					//  populare values to parent applicationtype object
					if (result.IsSuccess && !result.IsNoDataFound)
					{
						// The application type is updated only when the category row was found, so
						// an unknown key leaves it unchanged.
						IApplicationType applicationType = CompList.GetByID(m_AppTypeCompId) as IApplicationType;

						if (applicationType != null)
						{
							applicationType.ApplicationTypeCategory.CategoryName = 
								category.CategoryName;
							applicationType.ApplicationTypeCategory.ApplicationTypeCategoryKey = 
								category.ApplicationTypeCategoryKey;
						}
						else
						{
							return new Result(AppletResultCodes.NULLComplist, ResultSeverity.Error,
								"Not able to retrive an ApplicationType object from a complist in function OnCategoryPopupClose()");
						}				
					}
				}
				else
				{
					return new Result(AppletResultCodes.NULLMemoryReference, ResultSeverity.Error,
						"Not able to create a new object of ApplicationTypeCategory in function OnCategoryPopupClose()");
				}
			}
			// Success is returned when nothing was selected, and so is the load result when the
			// category was not found.
			return result;
		}
		#endregion
	}
}
