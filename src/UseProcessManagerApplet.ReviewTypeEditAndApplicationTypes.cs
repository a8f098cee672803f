/*
 * Handles the process manager applet's edits to review types and application types. Grid edits to
 * review types are applied row by row, each in its own transaction. Before a row is written,
 * UpdateReviewTypeAccessGroup keeps a per-code access group in step with it. The formula popups
 * save the id of the control that opened them in a session entry, and their close callbacks read
 * it back to write the picked display name and key into the grid's editor record. The application
 * type actions parse the key from the selected tree node id, work on the component kept in
 * CompList under m_AppTypeCompId, and save page and mode values with SaveStateValue before opening
 * modal pages.
 */
using System;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using CDRCommonApplet;
using System.Web;
using System.Web.UI.HtmlControls;

// Code-behind for container applet 'UseProcessManagerApplet' 

namespace Welririx.CDR.Use
{
  public partial class UseProcessManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
  {
    #region Init and load methods

    /// <summary>
    /// Keeps the access group of a review type in step with its code. The group is renamed,
    /// deleted, or added under the application type's "/Review/Review" parent. Both lookups write
    /// into the same loadResult, so its code reflects the last GetAccessId call. Exceptions are
    /// shown in an error box and returned as a failure, so the caller rolls the review type back.
    /// </summary>
    private Result UpdateReviewTypeAccessGroup(ref IReviewType reviewType)
    {
        Result result = Result.Success;
        Result loadResult = Result.Success;
        IReviewType prevReviewtype;
        try
        {
            if (null != reviewType)
            {
                int currentReviewTypeAccessKey = 0;
                int newReviewTypeAccessKey = 0;
                int prevReviewTypeAccessKey = 0;
                int prevReviewTypeCount = 0;

                // The stored copy is loaded by the edited type's key, so its saved code and
                // application type can be compared with the unsaved values held in reviewType.
                prevReviewtype = (IReviewType)NewComponent("Welririx.CDR.Use.ReviewType");
                if (null != prevReviewtype)
                {
                    prevReviewtype.ReviewTypeKey = reviewType.ReviewTypeKey;
                    prevReviewtype.LoadByKey();
                    // Access ids are looked up by path, with the code appearing twice. For
                    // application type "A" and code "R1" the path is "CDR/Use/Application
                    // Types/A/Review/R1/R1". This lookup uses the stored values, so it finds the
                    // group of the code as it was before the edit.
                    currentReviewTypeAccessKey = CurrentUser.GetAccessId("CDR/Use/Application Types/" + prevReviewtype.ApplicationType.ApplicationType + "/Review/" + prevReviewtype.Code + "/" + prevReviewtype.Code, ref loadResult);

                    // The same path is built from the edited values. Its outcome overwrites
                    // loadResult, which the unchanged-code branch below tests.
                    newReviewTypeAccessKey = CurrentUser.GetAccessId("CDR/Use/Application Types/" + reviewType.ApplicationType.ApplicationType + "/Review/" + reviewType.Code + "/" + reviewType.Code, ref loadResult);

                    // Counts the review types of the stored application type that share the stored
                    // code, this one included. A count of 1 means no other review type relies on
                    // the old group, so only then may that group be deleted or renamed.
                    foreach (IReviewType existingReviewType in prevReviewtype.ApplicationType.ReviewTypes)
                    {
                        if (existingReviewType.Code.CompareTo(prevReviewtype.Code) == 0)
                        {
                            prevReviewTypeCount++;
                        }
                    }
                                
                    // String.CompareTo is culture-sensitive but not case-insensitive, so a change
                    // in letter case alone still counts as a new code.
                    if (prevReviewtype.Code.CompareTo(reviewType.Code) != 0)
                    {
                        //New ReviewType has a unique Code or has a matching Code from other Application Type
                        if (newReviewTypeAccessKey > 0)
                        {
                            // Type with the same name as the new Code already exists
                            if (prevReviewTypeCount == 1)
                            {
                                // Reached when the new code already has a group. The edited type
                                // then uses that group, and the old group is deleted only when
                                // this type was its sole user; otherwise the old group stays for
                                // the others.
                                result += DeleteTypeAccessGroup(currentReviewTypeAccessKey);
                            }
                        }
                        else if(currentReviewTypeAccessKey > 0 && prevReviewTypeCount == 1)
                        {
                            // No group exists for the new code, and the old group belongs to this
                            // type alone, so the old group is renamed to the new code rather than
                            // a new one being created.
                            result += UpdateTypeAccessGroup(currentReviewTypeAccessKey, reviewType.Code);
                        }
                        else
                        {
                            //Add new Review Type
                            int parentReviewTypeAccessKey = CurrentUser.GetAccessId("CDR/Use/Application Types/" + reviewType.ApplicationType.ApplicationType + "/Review/Review", ref loadResult);
                            // This is reached when the code changed and neither the rename nor the
                            // delete branch applied. A group for the new code is created under the
                            // parent review group, when it is found, copied from
                            // m_ReviewTypeSourceAccessGroupKey.
                            IAccessItem parentReviewTypeAccessGroup = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");
                            // loadResult now holds the outcome of the parent lookup just above. A
                            // failed parent lookup or a parent key of 0 skips the add, leaving
                            // result unchanged and no group for the new code.
                            if (null != parentReviewTypeAccessGroup && loadResult.IsSuccess && parentReviewTypeAccessKey > 0)
                            {
                                parentReviewTypeAccessGroup.AccessId = parentReviewTypeAccessKey;
                                parentReviewTypeAccessGroup.LoadByKey();
                                parentReviewTypeAccessGroup.AccessGroup.LoadByKey();
                                result += AddTypeAccessGroup(parentReviewTypeAccessGroup.AccessGroup.AccessGroupKey, m_ReviewTypeSourceAccessGroupKey, reviewType.Code);
                            }
                        }
                    }
                    else
                    {
                        //ReviewType userctrl previously did not have an associated access group
                        if (loadResult.Code == 2934002 && currentReviewTypeAccessKey == 0)
                        {
                            // Reached when the code is unchanged, loadResult (from the lookup for
                            // the edited code) carries code 2934002, and the stored code had no
                            // group. A group is then created under the parent the same way as for
                            // a new code.
                            int parentReviewTypeAccessKey = CurrentUser.GetAccessId("CDR/Use/Application Types/" + reviewType.ApplicationType.ApplicationType + "/Review/Review", ref loadResult);
                            IAccessItem parentReviewTypeAccessGroup = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");
                            if (null != parentReviewTypeAccessGroup && loadResult.IsSuccess && parentReviewTypeAccessKey > 0)
                            {
                                parentReviewTypeAccessGroup.AccessId = parentReviewTypeAccessKey;
                                parentReviewTypeAccessGroup.LoadByKey();
                                parentReviewTypeAccessGroup.AccessGroup.LoadByKey();
                                result += AddTypeAccessGroup(parentReviewTypeAccessGroup.AccessGroup.AccessGroupKey, m_ReviewTypeSourceAccessGroupKey, reviewType.Code);
                            }
                        }
                        
                    }
                }
            }
        }
        catch (Exception exc)
        {
            OpenErrorBox(exc);
            // Any exception becomes an error Result with code 100 that replaces whatever partial
            // outcome result held. OnEditReviewType rolls the row back on that failure.
            result = new Result(100, ResultSeverity.Error, exc.Message, exc);
        }
        return result;
    }

    /// <summary>
    /// Saves every updated row of gridReviewTypes as its own review type, each in its own
    /// transaction. Once a row fails, result stays failed and the remaining rows are skipped. The
    /// collection is then reloaded, and the caller sees a row's failure as well as the reload
    /// outcome.
    /// </summary>
    public Result OnEditReviewType()
    {
        Result result = Result.Success;
        try
        {
            // The collection registered in CompList under m_ReviewTypeCollCompId supplies the
            // application type key that every edited row is bound to. A wrong component type there
            // makes the cast throw, which the outer catch shows.
            IReviewTypeCollection reviewCollection = (IReviewTypeCollection)CompList.GetByID(m_ReviewTypeCollCompId);
            if (null == reviewCollection)
            {
                return new Result(100, ResultSeverity.Error, "Could not load Review Type Collection from component list.");
            }

            int reviewCollectionAppTypeKey = reviewCollection.ApplicationType;

            // This instance only checks that the component can be created; each row below builds a
            // fresh one.
            IReviewType reviewType = (IReviewType)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.Use.ReviewType", null, CurrentUser);
            if (reviewType != null)
            {
                GridState inspGrid = (GridState)GetControlValueContaining("gridReviewTypes");
                // A missing grid, or a grid with no updated rows, returns an error before anything
                // is saved or reloaded.
                if (null == inspGrid || inspGrid.UpdatedRows.Count == 0)
                {
                    return new Result(100, ResultSeverity.Error, "Could not find grid or updated rows in control list");
                }

                try
                {
                    bool hasEmptyFormula = false;
                    bool hasEmptyAssignFormula = false;
                    bool isValidKey = true;
                    foreach (GridState.GridRow row in inspGrid.UpdatedRows)
                    {
                        // The flags are reset for each row, so an empty formula on one row does
                        // not clear the formula of the next.
                        hasEmptyFormula = false;
                        hasEmptyAssignFormula = false;
                        isValidKey = true;
                        // Once any row has failed, result stays failed and each later row is
                        // skipped, though the loop still runs to its end.
                        if (result.IsSuccess)
                        {
                            reviewType = (IReviewType)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.Use.ReviewType", null, CurrentUser);
                            if (result.IsSuccess)
                            {
                                // A non-numeric gcKey cell makes int.Parse throw, which ends the
                                // loop in the inner catch.
                                int rowKey = int.Parse(row.Cells["gcKey"].Value.ToString());
                                reviewType.Code = row.Cells["gcType"].Value.ToString();
                                reviewType.Description = row.Cells["gcDescription"].Value.ToString();
                                reviewType.AddOnProcessState.ProcessStateKey = int.Parse(row.Cells["gcProcessStateKey"].Value.ToString());
                                reviewType.ApplicationType.ApplicationTypeKey = reviewCollectionAppTypeKey;
                                reviewType.ApplicationType.LoadByKey();

                                // LoadByID is called after Code and ApplicationType are set. Any
                                // outcome other than no data found counts as a match, and the
                                // matched ReviewTypeKey is then compared with the row's key.
                                result = reviewType.LoadByID();
                                if (!result.IsNoDataFound)
                                {
                                    if (rowKey != reviewType.ReviewTypeKey)
                                    {
                                        // A "Review Type"-"Code" with the given value already exists.
                                        OpenMessageBox("Review Type already exists");
                                        // A refused row leaves result as LoadByID returned it, so
                                        // later rows still run when that was a success.
                                        isValidKey = false;
                                    }
                                }
                                if (isValidKey)
                                {
                                    // Load updated value
                                    reviewType.ReviewTypeKey = rowKey;
                                    // LoadByKey reloads the stored record for the row key,
                                    // replacing the values taken from the cells above. The cells
                                    // are then applied one by one according to their column's Bind
                                    // path.
                                    result = reviewType.LoadByKey();
                                    if (result.IsSuccess)
                                    {
                                        foreach (GridState.GridCell editCell in row.Cells)
                                        {
                                            string bind = editCell.Column.Bind;
                                            // An edited display name is copied. A blank one only
                                            // sets a flag, and the whole formula is cleared after
                                            // the loop, so a key cell in the same row cannot bring
                                            // it back.
                                            if (bind.EndsWith("AddOnConditionFormula.HandlerDisplayName"))
                                            {
                                                if (editCell.Value.ToString().Trim() != "")
                                                {
                                                    reviewType.AddOnConditionFormula.HandlerDisplayName = (string)editCell.Value;
                                                }
                                                else
                                                {
                                                    hasEmptyFormula = true;
                                                }
                                            }
                                            else if (bind.EndsWith("AddOnConditionFormula.HandlerKey"))
                                            {
                                                // A blank key cell leaves the loaded key unchanged;
                                                // only non-empty values are parsed.
                                                if (editCell.Value.ToString().Length > 0)
                                                {
                                                    reviewType.AddOnConditionFormula.HandlerKey = int.Parse(editCell.Value.ToString());
                                                }
                                            }
                                            else if (bind == "AddOnProcessState.Code")
                                            {
                                                // A blank state code sets ProcessStateKey to 1, and
                                                // the ProcessStateKey branch below then skips its
                                                // cell. The clear therefore wins only when the code
                                                // cell comes before the key cell in the row.
                                                if ((string)editCell.Value == "")
                                                {
                                                    // No entry - clear out by setting process state key = 1
                                                    reviewType.AddOnProcessState.ProcessStateKey = 1;
                                                }
                                                else
                                                {
                                                    reviewType.AddOnProcessState.Code = (string)editCell.Value;
                                                }
                                            }
                                            else if (bind.EndsWith("AssignmentGroupFormula.HandlerDisplayName"))
                                            {
                                                // Handled like the condition formula: a blank
                                                // display name flags the assignment group formula
                                                // for clearing after the loop.
                                                if (editCell.Value.ToString().Trim() != "")
                                                {
                                                    reviewType.AssignmentGroupFormula.HandlerDisplayName = (string)editCell.Value;
                                                }
                                                else
                                                {
                                                    hasEmptyAssignFormula = true;
                                                }
                                            }
                                            else if (bind.EndsWith("AssignmentGroupFormula.HandlerKey"))
                                            {
                                                if (editCell.Value.ToString().Length > 0)
                                                {
                                                    reviewType.AssignmentGroupFormula.HandlerKey = int.Parse(editCell.Value.ToString());
                                                }
                                            }
                                            else if (bind.EndsWith("AddOnProcessState.ProcessStateKey"))
                                            {
                                                // Skipped once the key is 1, whether a blank code
                                                // cell set it or it was already 1 after loading. An
                                                // empty cell is skipped as well.
                                                if (reviewType.AddOnProcessState.ProcessStateKey != 1 && editCell.Value.ToString().Length > 0)
                                                {
                                                    reviewType.AddOnProcessState.ProcessStateKey = int.Parse(editCell.Value.ToString());
                                                }
                                            }
                                            else
                                            {
                                                // Any other column is written through SetProperty,
                                                // using its Bind path as the property path and the
                                                // cell value as given.
                                                reviewType.SetProperty(bind, editCell.Value);
                                            }
                                        }

                                        if (hasEmptyFormula)
                                        {
                                            reviewType.AddOnConditionFormula.Clear();
                                        }

                                        if (hasEmptyAssignFormula)
                                        {
                                            reviewType.AssignmentGroupFormula.Clear();
                                        }

                                        // A named add-on state is resolved within this application
                                        // type. A state that fails to load or is not found stops
                                        // the save.
                                        if (reviewType.AddOnProcessState.Code.Length > 0)
                                        {
                                            reviewType.AddOnProcessState.ApplicationType.ApplicationTypeKey = reviewCollectionAppTypeKey;
                                            reviewType.AddOnProcessState.ApplicationType.LoadByKey();
                                            result = reviewType.AddOnProcessState.Load();
                                            if (result.IsNoDataFound)
                                            {
                                                // For code "P1" the message reads "Process State P1
                                                // not found.". Because it is an error, it keeps the
                                                // transaction from starting for this row.
                                                result = new Result(100, ResultSeverity.Error, "Process State " + reviewType.AddOnProcessState.Code + " not found.");
                                            }
                                        }
                                        else
                                        {
                                            // With no code, the add-on state is cleared rather
                                            // than saved with whatever key it held.
                                            reviewType.AddOnProcessState.Clear();
                                        }

                                        if (result.IsSuccess)
                                        {
                                            // The transaction begins only after validation, so a
                                            // row that fails validation opens no transaction.
                                            result = reviewType.BeginTransaction("OnEditReviewType");
                                        }
                                        if (result.IsSuccess)
                                        {
                                            // Assign title to access group..
                                            result = UpdateReviewTypeAccessGroup(ref reviewType);
                                            // The access group change runs inside the row's
                                            // transaction. If it or Update fails, the transaction
                                            // is rolled back and result keeps the failure, which
                                            // skips the remaining rows.
                                            if (result.IsSuccess)
                                            {

                                                result = reviewType.Update();
                                                if (result.IsSuccess)
                                                {
                                                    // The applet is marked clean only once the commit
                                                    // succeeds.
                                                    result = reviewType.CommitTransaction("OnEditReviewType");
                                                    if (result.IsSuccess)
                                                    {
                                                        this.IsClean = true;
                                                    }
                                                }
                                                else
                                                {
                                                    reviewType.RollBackTransaction("OnEditReviewType");
                                                }
                                            }
                                            else
                                            {
                                                reviewType.RollBackTransaction("OnEditReviewType");
                                            }
                                        }
                                    } // load key
                                } // id key
                            }
                        }
                    }
                  // reload collection
                  result += reviewCollection.Load();
                  // The += above adds the reload outcome while keeping an earlier row failure in
                  // result, and the grid is refreshed even when rows failed.
                  inspGrid.Refresh(true);
                }
                catch (Exception exc)
                {
                    // An exception from the rows skips the reload. It is shown in an error box,
                    // and the method returns result as it stood when the exception was thrown.
                    OpenErrorBox(exc);
                }
            }
        }
        catch (Exception exc)
        {
            OpenErrorBox(exc);
        }
        return result;
    }

    /// <summary>
    /// Close callback for the popup opened by OnAssignmentGroupFormulaPopup. The saved source
    /// control id is read and removed from the session at once, so a later close cannot reuse it.
    /// val[0] must be the popup's GridState; without it, or without a saved id, nothing changes.
    /// The method returns Success in every case.
    /// </summary>
    public Result AssignmentGroupFormulaPopupClosed(params object[] val)
    {
        Result result = Result.Success;
        string stateIdString = "";
        if (VContext.Session[this.SessionPopupSource] != null)
        {
            stateIdString = (string)VContext.Session[this.SessionPopupSource];
            VContext.Session.Remove(this.SessionPopupSource);
        }

        if (null != val && val.Length > 0 && val[0] is GridState && null != stateIdString && stateIdString != "")
        {
            string gridName = "";
            string columnName = "";

            // Determine whether inspection type grid or review type grid
            if (-1 < stateIdString.IndexOf("gridInspectionTypes"))
            {
                // The target grid is chosen by the grid name found inside the source id, and both
                // grids use column gcAssignGroupFormulaKey. A source id naming neither grid leaves
                // gridName empty.
                gridName = "gridInspectionTypes";
                columnName = "gcAssignGroupFormulaKey";
            }
            else if (-1 < stateIdString.IndexOf("gridReviewTypes"))
            {
                gridName = "gridReviewTypes";
                columnName = "gcAssignGroupFormulaKey";
            }
            
            GridState gs = val[0] as GridState;
            if (null != gs && null != gs.SelectedKey)
            {                    
                // Validate entry
                int assignGroupFormulaKey = int.Parse(gs.SelectedKey.ToString());
                // Only selected keys above 1 are written; a key of 0 or 1 leaves the grid
                // unchanged. For a selected key "7", the row's dispName goes into the source
                // control and 7 goes into the key column of the "_EDITOR_RECORD_" row. A
                // non-numeric key makes int.Parse throw, and this method has no catch.
                if (assignGroupFormulaKey > 1)
                {
                    // Update underlying states
                    SetControlValue(stateIdString, gs.SelectedRows[0].Cells["dispName"].Value);
                   
                    GridState targetGridState = FindGridState(gridName);
                    if (null != targetGridState)
                    {
                        targetGridState.SetCellValue("_EDITOR_RECORD_", targetGridState.Columns[columnName], assignGroupFormulaKey);
                    }
                }
            }
        }

        return Result.Success;
    }

    /// <summary>
    /// Opens the formula picker for the assignment group formula. The id of the control that raised
    /// the event is saved in the session under SessionPopupSource before the call, because
    /// AssignmentGroupFormulaPopupClosed needs it to know where to write the pick.
    /// </summary>
    public Result OnAssignmentGroupFormulaPopup()
    {
        Result result = Result.Success;

        VContext.Session[this.SessionPopupSource] = VContext.SourceID;

        string DomainId = "";
        int projectIdResId = 0;
        int preDefProjectIdResId = 0;
        int popDefProjectIdResId = 0;

        // The domain id and the three numeric ids passed to the popup depend on which grid raised
        // the event. A source in neither grid passes an empty domain id and three zeros.
        if (-1 < VContext.SourceID.IndexOf("gridInspectionTypes"))
        {
            DomainId = "InspectionAssignmentGroup";
            projectIdResId = 6880;
            preDefProjectIdResId = 6881;
            popDefProjectIdResId = 6882;
        }
        else if (-1 < VContext.SourceID.IndexOf("gridReviewTypes"))
        {
            DomainId = "ReviewAssignmentGroup";
            projectIdResId = 6892;
            preDefProjectIdResId = 6893;
            popDefProjectIdResId = 6894;
        }

        // The popup is given AssignmentGroupFormulaPopupClosed as its close handler, and
        // CallChildApplet's result is returned as is.
        result = CallChildApplet("Welririx.CDR.Use.UseFeeSetupCalcIDPopupApplet", new EventDelegate(AssignmentGroupFormulaPopupClosed), new object[] { "Welririx.CDR.Use.UseApplication", DomainId, "Formula Popup", projectIdResId, preDefProjectIdResId, popDefProjectIdResId});

        return result;
    }

    /// <summary>
    /// Close callback for OnScheduleConditionFormulaPopup. It follows the same session and key
    /// checks as AssignmentGroupFormulaPopupClosed but always targets gridInspectionTypes.
    /// </summary>
    public Result ScheduleConditionFormulaPopupClosed(params object[] val)
    {
        Result result = Result.Success;
        string stateIdString = "";
        if (VContext.Session[this.SessionPopupSource] != null)
        {
            stateIdString = (string)VContext.Session[this.SessionPopupSource];
            VContext.Session.Remove(this.SessionPopupSource);
        }

        if (null != val && val.Length > 0 && val[0] is GridState && null != stateIdString && stateIdString != "")
        {
            string gridName = "gridInspectionTypes";

            GridState gs = val[0] as GridState;
            if (null != gs && null != gs.SelectedKey)
            {                    
                // Validate entry
                int scheduleConditionFormulaKey = int.Parse(gs.SelectedKey.ToString());
                if (scheduleConditionFormulaKey > 1)
                {
                    // Update underlying states
                    SetControlValue(stateIdString, gs.SelectedRows[0].Cells["dispName"].Value);
                   
                    GridState targetGridState = FindGridState(gridName);
                    if (null != targetGridState)
                    {
                        // The target column is found by Bind rather than by a fixed id: the first
                        // column whose Bind contains "ScheduleConditionFormula.HandlerKey"
                        // receives the key, and the loop stops there. With no such column nothing
                        // is written to the grid, though the display name was already set.
                        foreach (GridColumn editorColumn in targetGridState.Columns)
                        {
                            if (editorColumn.Bind.IndexOf("ScheduleConditionFormula.HandlerKey") != -1)
                            {
                                targetGridState.SetCellValue("_EDITOR_RECORD_", targetGridState.Columns[editorColumn.ID], scheduleConditionFormulaKey);
                                break;
                            }
                        }
                    }
                }
            }
        }

        return Result.Success;
    }

    /// <summary>
    /// Opens the same popup applet for the inspection schedule condition. Its argument array starts
    /// with true and carries -1 before the title, a different shape from the one
    /// OnAssignmentGroupFormulaPopup passes, so neither list can be reused for the other.
    /// </summary>
    public Result OnScheduleConditionFormulaPopup()
    {
        Result result = Result.Success;

        VContext.Session[this.SessionPopupSource] = VContext.SourceID;
        result = CallChildApplet("Welririx.CDR.Use.UseFeeSetupCalcIDPopupApplet", new EventDelegate(ScheduleConditionFormulaPopupClosed), new object[] { true, "Welririx.CDR.Use.UseApplication", "InspectionScheduleCondition", -1, "Formula Popup", 10039, 10040, 10041 });

        return result;
    }

    /// <summary>
    /// Saves the application type held in CompList under m_AppTypeCompId. It begins a transaction,
    /// updates the access group, calls Update and commits, rolling back when the access group step
    /// or Update fails. A bool in obj[0] makes the tree reload start from the application types
    /// root.
    /// </summary>
    public Result UpdateApplicationType(params object[] obj)
    {
        Result result = Result.Success;
        bool blnNoValidation = false;
        
        try
        {
            if (obj.Length > 0 && obj[0] is bool)
            {
              blnNoValidation = (bool)obj[0];
            }

            IApplicationType applType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
            if (null != applType)
            {
                result += applType.BeginTransaction("UpdateApplicationType");
                if (result.IsSuccess)
                {
                    // assign title to access group..
                    result = UpdateApplicationTypeAccessGroup(ref applType);
                    if (result.IsSuccess)
                    {
                        result += applType.Update();
                        if (result.IsSuccess)
                        {
                            result += applType.CommitTransaction("UpdateApplicationType");
                            // After the commit, the tree is rebuilt under the root node
                            // m_APPLICATIONTYPES_ID when the category key is 1 or the flag is set.
                            // Otherwise it is rebuilt under the category's node id, which is the
                            // key followed by "@AT": category 4 gives "4@AT". This rebuild runs
                            // whether or not the commit succeeded.
                            int key = applType.ApplicationTypeCategory.ApplicationTypeCategoryKey;
                            if (key == 1 || blnNoValidation)
                            {
                              result += PopulateApplicationTypesChildNodes(m_APPLICATIONTYPES_ID);
                            }
                            else
                            {
                              result += PopulateApplicationTypesChildNodes(key + "@AT");
                            }
                        }
                        else
                        {
                            applType.RollBackTransaction("UpdateApplicationType");
                            OpenMessageBox("Failed to update the specified application type.");
                        }
                    }
                    else
                    {
                        applType.RollBackTransaction("UpdateApplicationType");
                        OpenMessageBox("Failed to update the specified application type.");
                    }
                }
                else
                {
                    OpenMessageBox("Failed to update the specified application type.");
                }
            }

            // The current page is set back to the application type page even when no component was
            // found or the save failed.
            SaveStateValue("CurrentPage", ApplicationCurrentPage.ApplicationType);
        }
        catch (Exception exc)
        {
            OpenErrorBox(exc);
        }
        return result;
    }

    public Result OnOpenApplicationType()
    {
        Result result = Result.Success;
        
        try
        {
            // Get app key from state
            TreeSelectionState selNode = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
            if (null == selNode)
            {
                return result;
            }
            string key = selNode.ActionNodeId;
            // The tree node id holds the key between its first five characters and the last "@AT":
            // for "xxxxx42@AT" the key is 42. An id without "@AT" gives a negative length, so
            // Substring throws and the catch shows an error box.
            int appKey = int.Parse(key.Substring(5, (key.LastIndexOf("@AT") - 5)));

            IApplicationType appTypeObj =
                (IApplicationType)CompList.GetByID(m_AppTypeCompId);
            if (null != appTypeObj)
            {
                // An existing component is cleared and reused so values from an earlier type do
                // not carry over. Otherwise a new one is created with ApplicationTypeMoniker and
                // registered under m_AppTypeCompId, where UpdateApplicationType looks for it.
                appTypeObj.Clear();
            }
            else
            {
                appTypeObj = (IApplicationType)Welririx.Core.ServerApplication.NewComponent(
                    ApplicationTypeMoniker, null, CurrentUser);
                CompList.Add(appTypeObj, m_AppTypeCompId);
            }

            if (null != appTypeObj)
            {
                appTypeObj.ApplicationTypeKey = appKey;
                result = appTypeObj.Load();

                if (result.IsSuccess && (result != Result.NoDataFound))
                {
                    // Refresh the typename
                    SaveStateValue("CurrentPage", ApplicationCurrentPage.ApplicationType);
                    // Action is set to null, so a "Clone" saved earlier by OnCloneApplicationType
                    // does not stay in state.
                    SaveStateValue("CurrentMode", ApplicationPageMode.Update);
                    SaveStateValue("Action", null);
                    result = OpenModalWindow(PagePath + "/UseApplicationTypeData.aspx?Mode=Update", 635, 726, "Application Type");
                }
                else
                {
                    OpenMessageBox("Failed to open the selected application type.");
                }
            }
        }
        catch (Exception exc)
        {
            OpenErrorBox(exc);
        }
        return result;
    }

    /// <summary>
    /// Opens the update page as a clone of the selected application type. The component must
    /// already be in CompList; unlike OnOpenApplicationType, this method does not create it, and
    /// when it is absent a NULLComplist error is returned.
    /// </summary>
    public Result OnCloneApplicationType()
    {
      Result result = Result.Success;

      try
      {
        TreeSelectionState selNode = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
        if (null != selNode)
        {
          string key = selNode.ActionNodeId;
          int appKey = int.Parse(key.Substring(5, (key.LastIndexOf("@AT") - 5)));
          IApplicationType appTypeObj = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
          if (null != appTypeObj)
          {
            result += appTypeObj.Clear();
            if (result.IsSuccess)
            {
              appTypeObj.ApplicationTypeKey = appKey;
              result += appTypeObj.LoadByKey();
              if (result.IsSuccess && (result != Result.NoDataFound))
              {
                // Name and description are reset to the null default, while the key and the rest
                // of the loaded data are kept. The category key and the "Clone" action are saved
                // as state before the page opens.
                appTypeObj.ApplicationType = (string)NullDefault.StringDefault;
                appTypeObj.Description = (string)NullDefault.StringDefault;
                appTypeObj.ApplicationTypeKey = appKey;
                SaveStateValue("CategoryKey", appTypeObj.ApplicationTypeCategory.ApplicationTypeCategoryKey);
                SaveStateValue("CurrentPage", ApplicationCurrentPage.ApplicationType);
                SaveStateValue("CurrentMode", ApplicationPageMode.Update);
                SaveStateValue("Action", "Clone");
                result = OpenModalWindow(PagePath + "/UseApplicationTypeData.aspx?Mode=Update", 635, 726, "Application Type");
              }
              else
              {
                OpenMessageBox("Failed to open the selected application type.");
              }
            }
          }
          else
          {
            result += new Result(AppletResultCodes.NULLComplist, ResultSeverity.Error, "Failed to retrive ApplicationType object from Complist in OnCloneApplicationType()");
          }
        }
        else
        {
          result += new Result(AppletResultCodes.NOTFOUNDTreeState, ResultSeverity.Error, "Failed to get Tree State in OnCloneApplicationType()");
        }
      }
      catch (Exception exc)
      {
        OpenErrorBox(exc);
      }
      return result;
    }

    /// <summary>
    /// Loads the selected application type into the CompList component, without clearing it first,
    /// and opens the category change page. A missing tree selection or component returns an error
    /// result instead of showing a box.
    /// </summary>
    public Result OnChangeApplicationTypeCategory()
    {
      Result result = Result.Success;

      try
      {
        TreeSelectionState selNode = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
        if (null != selNode)
        {
          string key = selNode.ActionNodeId;
          int appKey = int.Parse(key.Substring(5, (key.LastIndexOf("@AT") - 5)));
          IApplicationType appTypeObj = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
          if (null != appTypeObj)
          {
            appTypeObj.ApplicationTypeKey = appKey;
            result += appTypeObj.LoadByKey();

            if (result.IsSuccess && (result != Result.NoDataFound))
            {
              SaveStateValue("CurrentPage", "UseChangeApplicationTypeCategory.aspx");
              result += OpenModalWindow(PagePath + "/UseChangeApplicationTypeCategory.aspx?Mode=Update", 400, 236, "Application Type Category");
            }
            else
            {
              OpenMessageBox("Failed to open the selected Category type.");
            }
          }
          else
          {
            result += new Result(AppletResultCodes.NULLComplist, ResultSeverity.Error, "Failed to retrive ApplicationType object from Complist in OnChangeApplicationTypeCategory()");
          }
        }
        else
        {
          result += new Result(AppletResultCodes.NOTFOUNDTreeState, ResultSeverity.Error, "Failed to get Tree State in OnChangeApplicationTypeCategory()");
        }
      }
      catch (Exception exc)
      {
        OpenErrorBox(exc);
      }
      return result;
    }

    /// <summary>
    /// Closes the category change view, passing UpdateApplicationType and true to CloseModalView.
    /// </summary>
    public Result OnSaveChangeApplicationTypeCategory()
    {
      return CloseModalView("UpdateApplicationType", true);
    }

    /// <summary>
    /// Returns true only when a UseApplicationCollection filtered by this application type key
    /// loads with data; a failed load counts as no applications. A null component throws, and
    /// OnDeleteApplicationType's catch shows it.
    /// </summary>
    private bool AppTypeHasApplicationNodes(int appKey)
    {
        IUseApplicationCollection applications = (IUseApplicationCollection)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.Use.UseApplicationCollection", null, CurrentUser);
        if (null == applications)
        {
            throw new Exception("Failed to create Use Application collection component for validation.");
        }
        applications.ApplicationType = appKey;
        Result result = applications.Load();
        if (result.IsSuccess && (result != Result.NoDataFound))
        {
            return true;
        }

        return false;

    }

    /// <summary>
    /// Checks inspection, review and then condition types for the application type key, stopping at
    /// the first collection that loads with data, so later collections are not created. Failed
    /// loads count as empty, and a null component throws.
    /// </summary>
    private bool AppTypeHasChildNodes(int nodeKey)
    {
        // 1. Inspection Type
        // 2. Review Type
        // 3. Condition Type
        bool result = false;
        Welririx.Core.Result loadResult;
        IInspectionTypeCollection insptypes = (IInspectionTypeCollection)NewComponent("Welririx.CDR.Use.InspectionTypeCollection", CurrentUser);
        if (null == insptypes)
        {
            throw new Exception("Failed to create InspectionTypeCollection component.");
        }
        insptypes.ApplicationType = nodeKey;
        loadResult = insptypes.Load();
        if (loadResult.IsSuccess && (loadResult != Result.NoDataFound))
        {
            result = true;
        }
        else
        {
            IReviewTypeCollection reviewtypes = (IReviewTypeCollection)NewComponent("Welririx.CDR.Use.ReviewTypeCollection", CurrentUser);
            if (null == reviewtypes)
            {
                throw new Exception("Failed to create ReviewTypeCollection component.");
            }
            reviewtypes.ApplicationType = nodeKey;
            loadResult = reviewtypes.Load();
            if (loadResult.IsSuccess && (loadResult != Result.NoDataFound))
            {
                result = true;
            }
            else
            {
                IConditionTypeCollection conditiontypes = (IConditionTypeCollection)NewComponent("Welririx.CDR.Use.ConditionTypeCollection", CurrentUser);
                if (null == conditiontypes)
                {
                    throw new Exception("Failed to create ConditionTypeCollection component.");
                }
                conditiontypes.ApplicationType = nodeKey;
                loadResult = conditiontypes.Load();
                if (loadResult.IsSuccess && (loadResult != Result.NoDataFound))
                {
                    result = true;
                }
            }
        }

        return result;

    }

    /// <summary>
    /// Starts deletion of the selected application type. It refuses while child types or
    /// applications exist; otherwise it asks for a Yes/No confirmation whose answer goes to
    /// OnConfirmDeleteApplicationType. No record is deleted in this method.
    /// </summary>
    public Result OnDeleteApplicationType()
    {
        Result result = Result.Success;
        
        try
        {
            // Get app key from state
            TreeSelectionState selNode = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
            if (null == selNode)
            {
                return result;
            }
            string key = selNode.ActionNodeId;
            // Uses the same node id parsing as OnOpenApplicationType. The key is saved as state
            // "Key" before the checks, so it is stored even when deletion is refused.
            int appKey = int.Parse(key.Substring(5, (key.LastIndexOf("@AT") - 5)));
            // store it for later
            SaveStateValue("Key", appKey);
            // Can not delete an application type if child nodes exist.
            if (AppTypeHasChildNodes(appKey) == true)
            {
                // Both refusals return Success after their message, so a caller cannot tell a
                // refusal from a shown confirmation by the result.
                OpenMessageBox("Remove child nodes before deleting this application type.");
                return result;
            }
            // Can not delete an application type if any applications are currently using the type.
            if (AppTypeHasApplicationNodes(appKey) == true)
            {
                OpenMessageBox("Unable to delete the record.  Use Applications are currently using this type.");
                return result;
            }
            string msg = NullDefault.StringDefault;
            result += LoadLocalString(ref msg, "DeleteApplicationType");
            if (result.IsSuccess)
            {
                // The confirmation text is the local string "DeleteApplicationType". If it fails
                // to load, no box is shown and result carries the failure.
                result += OpenMessageBox(msg, CmdShowMessageBox.MessageBoxType.Confirmation, OnConfirmDeleteApplicationType, CmdShowMessageBox.MessageBoxButton.YesNo);
            }
        }
        catch (Exception exc)
        {
            OpenErrorBox(exc);
        }
        return result;
    }
    #endregion
  }
}
