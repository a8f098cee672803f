/*
 * Event handlers for an applet's condition-type and inspection-type grids, plus the popups that
 * fill formula and fee cells in the inspection grid. The grid handlers read changed rows from a
 * posted GridState. Each row goes into a new business component, which is saved inside its own
 * transaction. On success they mark the applet clean and keep the cached collection in CompList in
 * step, either by reloading it, adding to it or removing from it. Each popup opener stores the
 * calling control's ID in session under SessionPopupSource before starting a child applet. Its
 * paired closed handler reads the returned GridState and writes the chosen values into the
 * "_EDITOR_RECORD_" row of "gridInspectionTypes".
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;

    using Welririx.CDR.Use;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;

using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using CDRCommonApplet;

namespace Welririx.CDR.Use
{
	public partial class UseProcessManagerApplet : CDRProcessManagerAppletBase
	{
        // -------------------------------------------
        // This event is called when confict type grid updated
        //
        // Revision History:
        // Date         Description
        // Oct-18-2007  CHG8482 include addon handler key
        // -------------------------------------------
        public Result OnEditConditionType()
        {
            // Returned as it stands when an exception is caught, so a failure thrown mid-loop
            // still reports the last result assigned before it.
            Result retResult = Result.Success;

            try
            {
                // The cached collection supplies the application type for every row, and it is
                // reloaded after the loop so it matches what was saved.
                IConditionTypeCollection cndTypeColl = (IConditionTypeCollection)CompList.GetByID(m_ConditionTypeCollCompId);
                if (cndTypeColl == null)
                {
                    return new Result((long)(DBResults.E_INVALIDVALUE), ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                int iAppType = cndTypeColl.ApplicationType;

                // This first instance only serves as a check that the component can be created;
                // each row below gets a fresh one.
                IConditionType TmpConditionType =
                    (IConditionType)ServerApplication.NewComponent("Welririx.CDR.Use.ConditionType", null, CurrentUser);
                if (TmpConditionType != null)
                {
                    GridState grid = (GridState)GetControlValueContaining("gridConditionTypes");
                    // Having no updated rows counts as an error, so the handler never runs an
                    // empty save or reload.
                    if (grid == null || grid.UpdatedRows.Count == 0)
                    {
                        return new Result((long)(DBResults.E_INVALIDVALUE), ResultSeverity.Error, "Could not find grid or updated rows in control list");
                    }

                    try
                    {
                        bool clearFormula = false;

                        foreach (GridState.GridRow gridRow in grid.UpdatedRows)
                        {
                            // Reset per row so a blank handler name on one row doesn't clear the
                            // formula of the next row.
                            clearFormula = false;
                            // Once a row fails, the remaining rows are skipped, because retResult
                            // stays failed until the reload after the loop.
                            if (retResult.IsSuccess)
                            {
                                // A fresh component per row keeps values set from one row out of
                                // the next.
                                TmpConditionType = (IConditionType)(ServerApplication.NewComponent("Welririx.CDR.Use.ConditionType", null, CurrentUser));
                                if (retResult.IsSuccess)
                                {
                                    //set the property on the business object
                                    int iConditionTypeKey = Int32.Parse(gridRow.Cells["gcKey"].Value.ToString());
                                    // Code, process-state key and application type are set before
                                    // LoadByID, then the grid key is applied, and only the
                                    // LoadByKey result decides whether this row is applied.
                                    TmpConditionType.Code = gridRow.Cells["gcType"].Value.ToString();
                                    TmpConditionType.AddOnProcessState.ProcessStateKey = Int32.Parse(gridRow.Cells["gcProcessStateKey"].Value.ToString());
                                    TmpConditionType.ApplicationType.ApplicationTypeKey = iAppType;
                                    TmpConditionType.ApplicationType.LoadByKey();
                                    retResult = TmpConditionType.LoadByID();
                                    TmpConditionType.ConditionTypeKey = iConditionTypeKey;

                                    retResult = TmpConditionType.LoadByKey();
                                    if (retResult.IsSuccess)
                                    {
                                        // Loading the stored record first means columns missing
                                        // from the grid keep their saved values, while the cells
                                        // below overwrite those that are present.
                                        TmpConditionType.Description = gridRow.Cells["gcDescription"].Value.ToString();

                                        //go through the cells in the row
                                        foreach (GridState.GridCell gridCell in gridRow.Cells)
                                        {
                                            //bind is one, fieldname is the other.
                                            //we'll get the updated values from the bind name
                                            string columnBindName = gridCell.Column.Bind;
                                            // These checks run in order, so a bind ending in
                                            // "HandlerDisplayName" never reaches the HandlerKey or
                                            // SetProperty branches.
                                            if (columnBindName.EndsWith("HandlerDisplayName"))
                                            {
                                                //handlerdisplayname will be key to let us know proper handler was chosen
                                                if (gridCell.Value.ToString().Trim() != "")
                                                {
                                                    // A non-blank display name is taken as a sign that a
                                                    // handler was chosen.
                                                    TmpConditionType.AddOnConditionFormula.HandlerDisplayName = (string)gridCell.Value;
                                                }
                                                else
                                                {
                                                    // A blank name only raises a flag; the formula is
                                                    // cleared after all cells are read, which also drops
                                                    // any HandlerKey set from another cell of this row.
                                                    clearFormula = true;
                                                }
                                            }
                                            else if (columnBindName.EndsWith("HandlerKey"))
                                            {
                                                // An empty key cell leaves the loaded handler key
                                                // unchanged rather than parsing an empty string.
                                                if (gridCell.Value.ToString().Length > 0)
                                                {
                                                    TmpConditionType.AddOnConditionFormula.HandlerKey = Int32.Parse(gridCell.Value.ToString());
                                                }
                                            }
                                            else if (columnBindName == "AddOnProcessState.Code")
                                            {
                                                // A blank code resets the key to 1, which then
                                                // blocks the ProcessStateKey column below whichever
                                                // order the cells come in.
                                                if (string.IsNullOrEmpty(gridCell.Value.ToString().Trim()))
                                                {
                                                    TmpConditionType.AddOnProcessState.ProcessStateKey = 1;
                                                }
                                                else
                                                {
                                                    TmpConditionType.AddOnProcessState.Code = (string)gridCell.Value;
                                                }
                                            }
                                            else if (columnBindName.EndsWith("AddOnProcessState.ProcessStateKey"))
                                            {
                                                // Skipped when the key is already 1. Example: code
                                                // cell blank sets 1, then a key cell of "5" is
                                                // ignored; if the key cell comes first it sets 5,
                                                // and the blank code cell then sets 1.
                                                if (TmpConditionType.AddOnProcessState.ProcessStateKey != 1 && gridCell.Value.ToString().Length > 0)
                                                {
                                                    TmpConditionType.AddOnProcessState.ProcessStateKey = Int32.Parse(gridCell.Value.ToString());
                                                }
                                            }

                                            else
                                            {
                                                // Any other bound column is passed to the component
                                                // by its bind name; the returned result is not
                                                // checked here.
                                                TmpConditionType.SetProperty(columnBindName, gridCell.Value);
                                            }
                                        }

                                        // Applied after the cell loop so it wins over a handler
                                        // key set by a later cell.
                                        if (clearFormula)
                                        {
                                            TmpConditionType.AddOnConditionFormula.Clear();
                                        }
                                        // A non-empty code is resolved to a full process state
                                        // under the collection's application type; an empty one
                                        // clears it, so no stale key from the loaded record
                                        // remains.
                                        if (TmpConditionType.AddOnProcessState.Code.Length > 0)
                                        {
                                            TmpConditionType.AddOnProcessState.ApplicationType.ApplicationTypeKey = iAppType;
                                            TmpConditionType.AddOnProcessState.ApplicationType.LoadByKey();
                                            TmpConditionType.AddOnProcessState.Load();
                                        }
                                        else
                                        {
                                            TmpConditionType.AddOnProcessState.Clear();
                                        }

                                        // Begin, update and commit run per row, so rows committed
                                        // before a failing row stay saved.
                                        retResult = TmpConditionType.BeginTransaction();
                                        //now call update
                                        if (retResult.IsSuccess)
                                        {
                                            // Update only runs inside a started transaction.
                                            retResult = TmpConditionType.Update();
                                        }

                                        if (retResult.IsSuccess)
                                        {
                                            // IsClean is set only once the commit succeeds.
                                            retResult = TmpConditionType.CommitTransaction();
                                            if (retResult.IsSuccess)
                                            {
                                                // Marks the applet as having no unsaved changes,
                                                // which happens only after a commit succeeds.
                                                IsClean = true;
                                            }
                                        }
                                        else
                                        {
                                            // The failure stops the later rows and is
                                            // returned along with the result of the collection
                                            // reload after the loop.
                                            TmpConditionType.RollBackTransaction();
                                            // The user sees the update error text, not a generic
                                            // message.
                                            OpenMessageBox(retResult.Description);
                                        }
                                    }
                                    
                                }
                            }
                        }

                        //refresh the component
                        retResult += cndTypeColl.Load();

                        //there is no reload function for gridstate and user controls, you have to just clear it.
                        grid.Refresh(true);
                    }
                    catch (Exception e)
                    {
                        // An exception here skips the collection reload and the grid refresh.
                        OpenErrorBox(e);
                    }
                }
            }
            catch (Exception e)
            {
                // Catches failures from the collection lookup and component creation outside the
                // row loop.
                OpenErrorBox(e);
            }

            // Holds the combined result of the rows and the collection reload, or the early error
            // from the checks.
            return retResult;
        }

        // -------------------------------------------
        // This event is called when conflict type grid created
        //
        // Revision History:
        // Date         Description
        // Oct-18-2007  CHG8482 include addon handler key
        // -------------------------------------------
        public Result OnCreateConditionType()
        {
            // Returned unchanged when an exception is caught, so it reflects the last assignment
            // before the throw.
            Result retResult = Result.Success;

            try
            {
                // The collection supplies the application type and a default process state for new
                // rows, and each added row is appended to it after its commit.
                IConditionTypeCollection cndTypeColl = (IConditionTypeCollection)CompList.GetByID(m_ConditionTypeCollCompId);
                if (cndTypeColl == null)
                {
                    return new Result((long)(DBResults.E_INVALIDVALUE), ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                int iAppType = cndTypeColl.ApplicationType;

                // Only a creation check; each added row gets its own fresh instance below.
                IConditionType TmpConditionType = (IConditionType)ServerApplication.NewComponent("Welririx.CDR.Use.ConditionType", null, CurrentUser);
                if (TmpConditionType != null)
                {
                    GridState grid = (GridState)GetControlValueContaining("gridConditionTypes");
                    // No added rows is treated as an error, so nothing is saved or refreshed.
                    if (grid == null || grid.AddedRows.Count == 0)
                    {
                        return new Result((long)(DBResults.E_INVALIDVALUE), ResultSeverity.Error, "Could not find grid or grids added rows in control list");
                    }

                    try
                    {
                        foreach (GridState.GridRow gridRow in grid.AddedRows)
                        {
                            // After a failed row the rest are skipped, since retResult is not
                            // reset within the loop.
                            if (retResult.IsSuccess)
                            {
                                TmpConditionType = (IConditionType)(ServerApplication.NewComponent("Welririx.CDR.Use.ConditionType", null, CurrentUser));
                                if (retResult.IsSuccess)
                                {
                                    //go through the cells in the row
                                    foreach (GridState.GridCell gridCell in gridRow.Cells)
                                    {
                                        //bind is one, fieldname is the other. 
                                        //we'll get the updated values from the bind name
                                        string columnBindName = gridCell.Column.Bind;
                                        if (columnBindName.EndsWith("HandlerDisplayName"))
                                        {
                                            // Unlike the edit handler, the display name is taken
                                            // even when blank, and there is no clearing of the
                                            // formula.
                                            TmpConditionType.AddOnConditionFormula.HandlerDisplayName = (string)gridCell.Value;
                                        }
                                        else if (columnBindName.EndsWith("HandlerKey"))
                                        {
                                            // An empty key cell is skipped so Int32.Parse never
                                            // sees an empty string.
                                            if (gridCell.Value.ToString().Length > 0)
                                            {
                                                TmpConditionType.AddOnConditionFormula.HandlerKey = Int32.Parse(gridCell.Value.ToString());
                                            }
                                        }
                                        else if (columnBindName == "AddOnProcessState.Code")
                                        {
                                            // Taken as is; an empty code leads to Clear on the
                                            // process state further down.
                                            TmpConditionType.AddOnProcessState.Code = (string)gridCell.Value;
                                        }
                                        else
                                        {
                                            // SetProperty results are kept in retResult, but later
                                            // assignments in this row replace them before anything
                                            // checks them.
                                            retResult = TmpConditionType.SetProperty(columnBindName, gridCell.Value);
                                        }
                                    }

                                    // Only values above 1 are applied, so a collection default of
                                    // 0 or 1 leaves the process-state key as the row set it.
                                    if (cndTypeColl.AddOnProcessState > 1)
                                    {
                                        TmpConditionType.AddOnProcessState.ProcessStateKey = cndTypeColl.AddOnProcessState;
                                    }
                                    // The application type is set and loaded before LoadByID, as
                                    // in the edit handler, so the lookup runs under the
                                    // collection's application type.
                                    TmpConditionType.ApplicationType.ApplicationTypeKey = iAppType;
                                    TmpConditionType.ApplicationType.LoadByKey();

                                    // Its result is replaced by BeginTransaction's below, so it
                                    // doesn't decide whether the row is added.
                                    retResult = TmpConditionType.LoadByID();
                                        
                                    // Same rule as in the edit handler: a code is resolved under
                                    // the application type, no code clears the process state.
                                    if (TmpConditionType.AddOnProcessState.Code.Length > 0)
                                    {
                                        TmpConditionType.AddOnProcessState.ApplicationType.ApplicationTypeKey = iAppType;
                                        TmpConditionType.AddOnProcessState.ApplicationType.LoadByKey();
                                        TmpConditionType.AddOnProcessState.Load();
                                    }
                                    else
                                    {
                                        TmpConditionType.AddOnProcessState.Clear();
                                    }
                                    
                                    // Each new row is added in its own transaction, so earlier
                                    // rows stay saved if a later one fails.
                                    retResult = TmpConditionType.BeginTransaction();

                                    if (retResult.IsSuccess)
                                    {
                                        // Add runs only inside a started transaction.
                                        retResult = TmpConditionType.Add();
                                    }
                                    if (retResult.IsSuccess)
                                    {
                                        retResult = TmpConditionType.CommitTransaction();
                                        if (retResult.IsSuccess)
                                        {
                                            IsClean = true;
                                            // The committed item is appended to the cached
                                            // collection rather than reloading it as the edit
                                            // handler does.
                                            cndTypeColl.Add(TmpConditionType);
                                        }
                                    }
                                    else
                                    {
                                        // No message box is shown here; the failure is only
                                        // visible in the returned result.
                                        TmpConditionType.RollBackTransaction();
                                    }
                                }
                            }
                        }

                        //there is no reload function for gridstate and user controls, you have to just clear it.
                        grid.Refresh(true);
                    }
                    catch (Exception e)
                    {
                        // An exception skips the grid refresh.
                        OpenErrorBox(e);
                    }
                }
            }
            catch (Exception e)
            {
                // Catches failures from the lookup and component creation before the grid is read.
                OpenErrorBox(e);
            }

            return retResult;
        }

        // -------------------------------------------
        // This event is called when inspection type grid deleted
        //
		// Revision History:
		// Date        Description
		// 10/10/2007  CHG8533 changes due to modification of delete function of inspection type
		// Feb-20-2008 CHG9211 check collection constraints before performing the operation
        // -------------------------------------------
		public Result OnDeleteInspectionType()
		{
			// Returned as is on exception, and also on the constraint-check exit, where it holds
			// the load result.
			Result retResult = Result.Success;

			try 
			{
                // Only the first deleted key is handled; any further keys in DeletedKeys are
                // ignored by this handler.
                GridState grid = (GridState) GetControlValueContaining("gridInspectionTypes");
                if (grid == null || grid.DeletedKeys.Count == 0)
                {
                    return new Result((long)(DBResults.E_INVALIDVALUE), ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
                }

                // The grid key is cast straight to int, so it must hold an int.
                int inspTypeKey = (int)(grid.DeletedKeys[0]);

                // A null component skips all work and returns Success.
                IInspectionType TmpInspectionType = (IInspectionType)ServerApplication.NewComponent("Welririx.CDR.Use.InspectionType", null, CurrentUser);
                if (TmpInspectionType != null)
                {
                    TmpInspectionType.InspectionTypeKey = inspTypeKey;
                    retResult = TmpInspectionType.LoadByKey();
                    // Both checks are needed: a load result of NoDataFound does not by itself fail
                    // the IsSuccess test, so it is excluded separately.
                    if (retResult.IsSuccess && (retResult != Result.NoDataFound))
                    {
                        // CHG9211 Get out if collection constraints are not met
                        string str_Error = TmpInspectionType.CheckCollectionConstraints();
                        // A null, empty or single-space string means the constraints are met; any
                        // other text is shown to the user and the delete stops before a
                        // transaction starts.
                        if (str_Error != null && str_Error.Length>0 && str_Error != " ")
                        {
                            OpenMessageBox(str_Error);
                            // The grid is refreshed before returning so its state is reset after
                            // the delete is refused.
                            grid.Refresh(true);
                            return retResult;
                        }
                        // The same transaction name is passed to begin, commit and every rollback
                        // in this method.
                        retResult = TmpInspectionType.BeginTransaction("OnDeleteInspectionType");

                        if (retResult.IsSuccess)
                        {
                            try
                            {
                                // Both codes are read before Delete, because the group path below
                                // is built from them after the record is gone.
                                string str_AppTypeCode = TmpInspectionType.ApplicationType.ApplicationType;

                                // CHG8533 throw an exception if required
                                string str_InspCode = TmpInspectionType.Code;
                                // A failed delete rolls back and shows a generic message instead
                                // of the result text.
                                retResult = TmpInspectionType.Delete();
                                if (retResult.IsSuccess)
                                {
                                    // CHG8533 end

                                    // delete the corresponding authorization for the inspection type
                                    // if this delete is last one of the same code
                                    bool bIsLast = true; // check for the last one of the same code
                                    // The deleted key is excluded, so its own entry in the
                                    // application type's list doesn't count. Example: keys 7 and 9
                                    // share code "FRM"; deleting 7 finds 9 and keeps the group.
                                    foreach (IInspectionType iData in TmpInspectionType.ApplicationType.InspectionTypes)
                                    {
                                        if (iData.Code.CompareTo(str_InspCode) == 0)
                                        {
                                            if (iData.InspectionTypeKey != inspTypeKey)
                                                bIsLast = false; // this one is not last
                                        }
                                    }
                                    

                                    // The access group is removed only when no other inspection
                                    // type of this application type uses the same code.
                                    if (bIsLast)
                                    {
                                        // authorization security group path
                                        string str_GroupPath = "CDR/Use/Application Types/" + str_AppTypeCode + "/Inspection/" + str_InspCode;
                                        // Example path for application type "BLD" and code "FRM":
                                        // "CDR/Use/Application Types/BLD/Inspection/FRM". The
                                        // lookup reports failure through retResult, which skips
                                        // the group delete and leads to rollback.
                                        int iGroupId = CurrentUser.GetGroupId(str_GroupPath, ref retResult);

                                        if (retResult.IsSuccess)
                                        {
                                            // delete the group if it is associated with this inspection type
                                            IAccessGroup tmpAccGrp = (IAccessGroup)this.NewComponent(
                                                "Welririx.Core.AccessControl.AccessGroup");
                                            // The group delete happens before the commit, so a
                                            // failure here rolls back the inspection-type delete
                                            // as well.
                                            retResult = tmpAccGrp.DeleteAccessGrp(iGroupId);
                                        }
                                    }

                                    if (retResult.IsSuccess)
                                    {
                                        // The cached collection drops the key only after a
                                        // successful commit.
                                        retResult = TmpInspectionType.CommitTransaction("OnDeleteInspectionType");
                                        // The cached collection is looked up only after the
                                        // commit, and a missing collection only skips the key
                                        // removal.
                                        IInspectionTypeCollection inspTypeColl = (IInspectionTypeCollection)CompList.GetByID(m_InspTypeCollCompId);
                                        if (retResult.IsSuccess && inspTypeColl != null)
                                        {
                                            IsClean = true;
                                            // Replaces the commit result with the removal result,
                                            // so a removal failure is reported even though the
                                            // delete is committed.
                                            retResult = inspTypeColl.RemoveByKey(inspTypeKey);
                                        }
                                    }
                                    else
                                    {
                                        // A failed group lookup or group delete undoes the
                                        // inspection-type delete too.
                                        TmpInspectionType.RollBackTransaction("OnDeleteInspectionType");
                                        OpenMessageBox("Failed to delete the selected Inspection type.");
                                    }

                                }
                                // CHG8533 added else clause
                                else
                                {
                                    // A failed Delete is rolled back and reported with a generic
                                    // message.
                                    TmpInspectionType.RollBackTransaction("OnDeleteInspectionType");
                                    OpenMessageBox("Failed to delete the selected Inspection type.");
                                }
                                // CHG8533 end 
                            }
                            catch (Exception e)
                            {
                                // Any exception after the transaction starts rolls it back before
                                // the error box is shown.
                                TmpInspectionType.RollBackTransaction("OnDeleteInspectionType");
                                OpenErrorBox(e);
                            }
                        }
                    }
                    else
                    {
                        // Shown both when the load fails and when it finds no data.
                        OpenMessageBox("Couldn't find the selected inspection type in the system.");
                    }
                }
			}
			catch (Exception e)
			{
				// Catches failures from reading the grid or creating the component.
				OpenErrorBox(e);
			}
			
			return retResult;
		}
		
		/// <summary>
		/// This is the closed event for Grid State Popup.
		/// </summary>
		/// <param name="val"> The params array contains the parameters being passed into the applet </param>
		public Result InspectionConditionFormulaPopupClosed(params object [] val)
		{
			// Stays empty when no session entry exists, and an empty name still passes the null
			// check below.
			string sCellName = "";	                // per CHK00003-8994
			IInspectionTypeCollection inspTypeColl;	// per CHK00003-8994
			Result Ret = Result.Success;

			// Get inspection type collection and name of the control that needs calc id.
			inspTypeColl = (IInspectionTypeCollection)(CompList.GetByID(m_InspTypeCollCompId));
			// The entry is set by OnInspectionConditionRule before the popup opens, and it is
			// removed so a later popup can't reuse it.
			if (VContext.Session[SessionPopupSource] != null)
			{
				sCellName = (string)(VContext.Session[SessionPopupSource]);
				// Remove session variable
				VContext.Session.Remove(SessionPopupSource);
			}

			// Handle returned record
			if ((val != null) && (val.Length > 0) && (val[0] is GridState))
			{
				// The first argument is the popup's GridState; any other argument shape leaves the
				// grid untouched.
				GridState gState = val[0] as GridState;
				if ((gState != null) && (gState.SelectedKey != null))
				{
					// There is no catch here, so a non-numeric key throws out of the handler.
					int iCalcId = int.Parse(gState.SelectedKey.ToString());
					// Keys of 1 or lower are ignored. Example: key "1" leaves both the control and
					// the grid cell unchanged.
					if (sCellName != null && iCalcId > 1)
					{
						// The control that opened the popup shows the "dispName" cell of the first
						// selected row, while the grid stores the numeric key.
						this.SetControlValue(sCellName, gState.SelectedRows[0].Cells["dispName"].Value);

						//set value in grid
						GridState grdList = FindGridState("gridInspectionTypes");
						if (grdList != null)
						{
							// The key goes into the gcConditionKey column of the "_EDITOR_RECORD_"
							// row.
							grdList.SetCellValue("_EDITOR_RECORD_", grdList.Columns["gcConditionKey"], iCalcId);
						}
					}
				}	
			}

			// Always Success, even when nothing was written.
			return Result.Success;
		}
		
		/// <summary>
		/// This function opens a popup for the inspection condition rule.
		/// </summary>
		public Result OnInspectionConditionRule()
		{
			Result result = Result.Success;
		
			// Storing the source control's ID lets InspectionConditionFormulaPopupClosed know
			// which control to fill.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			
			// The child applet calls back into InspectionConditionFormulaPopupClosed, and the
			// argument array is passed through as it stands, including three publication keys.
			result = CallChildApplet(
					"Welririx.CDR.Use.UseFeeSetupCalcIDPopupApplet",
					new EventDelegate(InspectionConditionFormulaPopupClosed), 
					new object[] {true,
					"Welririx.CDR.Use.UseApplication",
					"AddOnCondition",
                    -1,
                    "Formula Popup",
					(int)CDRPublication.PublicationKeys.USE_FORMULA_INSPECTIONCONDITION,
					(int)CDRPublication.PublicationKeys.USE_FORMULA_INSPTCONDITION,
					(int)CDRPublication.PublicationKeys.USE_FORMULA_INSP_CONDITION_TYPE_FORMULA});

			// Returns the result of starting the child applet; the chosen value arrives later
			// through the callback.
			return result;				
		}

		
		/// <summary>
		/// This is the closed event for Grid State Popup.
		/// </summary>
		/// <param name="val"> The params array contains the parameters being passed into the applet </param>
		public Result MaxInspectionConditionFormulaPopupClosed(params object [] val)
		{
			// Left empty when the session has no source entry; the empty name still passes the
			// null check below.
			string sCellName = "";		        // per CHK00003-8994
			IInspectionTypeCollection inspTypeColl;	// per CHK00003-8994
			Result Ret = Result.Success;

			// Get inspection type collection and name of the control that needs calc id.
			inspTypeColl = (IInspectionTypeCollection)(CompList.GetByID(m_InspTypeCollCompId));
			// Set by OnMaxInspConditionPopup and removed here so it applies to one popup only.
			if (VContext.Session[SessionPopupSource] != null)
			{
				sCellName = (string)(VContext.Session[SessionPopupSource]);
				// Remove session variable
				VContext.Session.Remove(SessionPopupSource);
			}

			// Handle returned record
			if ((val != null) && (val.Length > 0) && (val[0] is GridState))
			{
				// Anything other than a GridState as the first argument is ignored.
				GridState gState = val[0] as GridState;
				if ((gState != null) && (gState.SelectedKey != null))
				{
					// A non-numeric selected key throws, as nothing here catches it.
					int iCalcId = int.Parse(gState.SelectedKey.ToString());
					// Keys of 1 or lower are ignored, as in the condition-formula handler.
					if (sCellName!=null && iCalcId>1)
					{
						// The opening control shows the "dispName" cell of the first selected row.
						this.SetControlValue(sCellName, gState.SelectedRows[0].Cells["dispName"].Value);

						//set value in grid
						GridState grdList = FindGridState("gridInspectionTypes");
						if (grdList != null)
						{
							// Same flow as InspectionConditionFormulaPopupClosed, except the key
							// is written to the gcMaxInspFormulaKey column.
							grdList.SetCellValue("_EDITOR_RECORD_",grdList.Columns["gcMaxInspFormulaKey"],iCalcId);
						}
					}
				}	
			}

			// Always Success, whether or not a value was applied.
			return Result.Success;
		}

		/// <summary>
		/// This function opens a popup for the maximum inspection condition rule.
		/// </summary>
		public Result OnMaxInspConditionPopup()
		{
			// The result of starting the child applet is returned; the selection is handled in
			// MaxInspectionConditionFormulaPopupClosed.
			Result result = Result.Success;
		
			// Records which control opened the popup so the closed handler can fill it.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			
			// Same popup applet as OnInspectionConditionRule, but with "MaxInspectionCondition"
			// and zeros where that call passes publication keys.
			result = CallChildApplet(
					"Welririx.CDR.Use.UseFeeSetupCalcIDPopupApplet",
					new EventDelegate(MaxInspectionConditionFormulaPopupClosed), 
					new object[] {true,
					"Welririx.CDR.Use.UseApplication",
					"MaxInspectionCondition",
					-1,
                    "Formula Popup",
					0,
					0,
					0});

			return result;				
		}

		/// <summary>
		/// This function opens passes in a fee type object 
		/// of maximum inspection then opens the fee type popup.
		/// </summary>
		public Result OnMaxInspFeePopup()
		{
			// Stays Success when the fee type component can't be created, in which case no popup
			// opens.
			Result result = Result.Success ;

			// The new fee type is passed to the popup as its only argument.
			IFeeType feetypeMaxInsp = (IFeeType)ServerApplication.NewComponent("Welririx.CDR.Use.FeeType", null, CurrentUser);
			if (feetypeMaxInsp != null)
			{
				//Get the inspection type collection from the complist.
				IInspectionTypeCollection inspTypeColl = (IInspectionTypeCollection)(CompList.GetByID(m_InspTypeCollCompId));
				if (inspTypeColl != null)
				{
					// Without the collection the fee type keeps whatever application type key it
					// was created with.
					feetypeMaxInsp.ApplicationType.ApplicationTypeKey =	inspTypeColl.ApplicationType;
				}

				// Set before the child applet starts; MaxInspFeePopupClosed doesn't read or remove
				// this entry.
				VContext.Session[SessionPopupSource] = VContext.SourceID;
				// The popup's selection comes back through MaxInspFeePopupClosed.
				result = CallChildApplet("Welririx.CDR.Use.UseFeeDescPopupApplet",
										 new EventDelegate(MaxInspFeePopupClosed),
										 new object[] { feetypeMaxInsp });
			}

			return result;
		}

		/// <summary>
		/// This function handles the data returned by the 
		/// fee type popup and passes the data to the grid.
		/// </summary>
		public Result MaxInspFeePopupClosed(params object[] val)
		{
			// Declared but never returned; the method always returns Success.
			Result Ret = Result.Success;
		
			//Reference the grid
			GridState grdState = FindGridState("gridInspectionTypes");


			//don't remove this just yet we will need it when we send the fee type.
			IInspectionTypeCollection inspTypeColl = (IInspectionTypeCollection)(CompList.GetByID(m_InspTypeCollCompId));

			//any values that i am grabbing out of the popup come back in 
			//gridrow object. this handles the selected row
			if ((val != null) && (val.Length > 0) && (val[0] is GridState))
			{
				// Only a GridState in the first argument is handled; any other shape returns at
				// once.
				GridState gState = val[0] as GridState;
				if ((gState != null) && (gState.SelectedRows.Count > 0))
				{
					// All selected rows write to the same editor record, so with several rows the
					// last row's values remain.
					foreach (GridState.GridRow gridRow in gState.SelectedRows)
					{
						//iterates through the row.
						foreach (GridState.GridCell gridCell in gridRow.Cells)
						{
							// Cells whose column has no ID are skipped before any bind name is
							// compared.
							if (gridCell.Column.ID != null)
							{
								//inserts key into gridstate datasource
								if (gridCell.Column.Bind.CompareTo("FeeType.FeeTypeKey") == 0)
								{
									// Parsed with no catch, so a non-numeric key cell throws out
									// of the handler.
									int sFeeTypeKey = int.Parse(gridCell.Value.ToString());
									// Keys of 1 or lower are not written, while description and
									// code cells are written whatever their content.
									if (sFeeTypeKey > 1 && grdState != null)
									{
										grdState.SetCellValue("_EDITOR_RECORD_",
															  grdState.Columns["gcFeeTypeKey"],
															  sFeeTypeKey);
									}
								}
								//inserts description into gridstate datasource
								if (gridCell.Column.Bind.CompareTo("FeeType.FeeLibraryType.FeeDescription") == 0)
								{
									// Copied to the gcMaxInspFee column.
									string sFeeDescription = gridCell.Value.ToString();
									if (sFeeDescription != null && grdState != null)
									{
										grdState.SetCellValue("_EDITOR_RECORD_",
															  grdState.Columns["gcMaxInspFee"],
															  sFeeDescription);
									}
								}

								//inserts code into gridstate datasource
								if (gridCell.Column.Bind.CompareTo("FeeType.FeeLibraryType.FeeCode") == 0)
								{
									// Copied to the gcFeeCode column.
									string sFeeCode = gridCell.Value.ToString();
									if (sFeeCode != null && grdState != null)
									{
										grdState.SetCellValue("_EDITOR_RECORD_",
															  grdState.Columns["gcFeeCode"],
															  sFeeCode);
									}
								}
							}
						}
					}
				}
			}

			// Always Success, even when no cell matched.
			return Result.Success;
		}
	}
}
