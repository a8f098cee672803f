/*
 * Handles the popups, grids and tree nodes of the process manager applet that deal with add-on
 * process states, application-type process states and contractor license groups. Popup close
 * handlers read the calling control's id from the session, take a value from the returned
 * GridState and write it back into that control. Grid handlers copy each added or updated row's
 * cells onto a business component by bind path and save it in its own transaction. They then
 * accept and refresh the grid and bring the parent component held in CompList up to date. License
 * tree nodes get keys that LoadContractorLicensesGrid later parses to load the license group
 * collection and swap in the matching grid view.
 */
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using System;
using System.Collections;

namespace Welririx.CDR.Use
{
  public partial class UseProcessManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
  {
    /// <summary>
    /// Puts the selected row's process state code into the control that opened the popup. The break
    /// leaves only the cell loop, so with several selected rows the code from the last one wins. If
    /// no cell is bound to ApplicationProcessState.Code, code stays empty and nothing is set.
    /// </summary>
    public Result InspectionAddOnPopupClosed(params object[] info)
    {
      string code = "";
      // The popup source id is read from the session, and the handler acts only when the popup
      // returned a GridState.
      if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
      {
        string sourceId = (string) VContext.Session[SessionPopupSource];
        // The source id is removed before the selection is checked, so a popup closed without a
        // selection still uses it up.
        VContext.Session.Remove(SessionPopupSource);
        GridState gridState = info[0] as GridState;
        if (gridState != null && gridState.SelectedRows.Count > 0)
        {
          foreach (GridState.GridRow selectedRow in gridState.SelectedRows)
          {
            foreach (GridState.GridCell cell in selectedRow.Cells)
            {
              if (cell.Column.ID != null && cell.Column.Bind.CompareTo("ApplicationProcessState.Code") == 0)
              {
                code = cell.Value.ToString();
                break;
              }
            }
          }
        }
        if (code != "")
          return SetControlValue(sourceId, code);
      }
      return Result.Success;
    }

    /// <summary>
    /// Writes the popup grid's selected key, as a string, into the control that opened the review
    /// add-on popup.
    /// </summary>
    public Result ReviewAddOnPopupClosed(params object[] info)
    {
      if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
      {
        string sourceId = (string) VContext.Session[SessionPopupSource];
        VContext.Session.Remove(SessionPopupSource);
        GridState gridState = info[0] as GridState;
        if (gridState != null && gridState.SelectedKey != null)
          return SetControlValue(sourceId, Converter.CastToString(gridState.SelectedKey));
      }
      return Result.Success;
    }

    /// <summary>
    /// The `is GridState` test in the condition guarantees that gridState is non-null here, so only
    /// SelectedKey needs checking.
    /// </summary>
    public Result ProcessStatePopupClosed(params object[] info)
    {
      if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
      {
        string sourceId = (string) VContext.Session[SessionPopupSource];
        VContext.Session.Remove(SessionPopupSource);
        GridState gridState = info[0] as GridState;
        if (gridState.SelectedKey != null)
          return SetControlValue(sourceId, Converter.CastToString(gridState.SelectedKey));
      }
      return Result.Success;
    }

    /// <summary>
    /// Works the same way as ReviewAddOnPopupClosed, but for the condition add-on popup.
    /// </summary>
    public Result ConditionAddOnPopupClosed(params object[] info)
    {
      if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
      {
        string sourceId = (string) VContext.Session[SessionPopupSource];
        VContext.Session.Remove(SessionPopupSource);
        GridState gridState = info[0] as GridState;
        if (gridState != null && gridState.SelectedKey != null)
          return SetControlValue(sourceId, Converter.CastToString(gridState.SelectedKey));
      }
      return Result.Success;
    }

    /// <summary>
    /// Besides returning the selected key to the source control, this copies the selected row's
    /// process state key onto the AddOnProcessState of the FeeType component in CompList. Keys of 1
    /// or less are ignored.
    /// </summary>
    public Result FeeAddOnPopupClosed(params object[] info)
    {
      if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
      {
        string sourceId = (string) VContext.Session[SessionPopupSource];
        VContext.Session.Remove(SessionPopupSource);
        GridState gridState = info[0] as GridState;
        if (gridState != null && gridState.SelectedRows.Count > 0)
        {
          foreach (GridState.GridRow selectedRow in gridState.SelectedRows)
          {
            foreach (GridState.GridCell cell in selectedRow.Cells)
            {
              if (cell.Column.ID != null && cell.Column.Bind.CompareTo("ApplicationProcessState.ProcessStateKey") == 0)
              {
                // int.Parse throws if the cell holds text that is not a number; nothing in this
                // method catches the exception.
                int processStateKey = int.Parse(cell.Value.ToString());
                if (processStateKey > 1)
                {
                  // Both breaks leave only the cell loop, so each selected row is still visited.
                  IFeeType feeType = (IFeeType) CompList.GetByID("FeeType");
                  if (feeType == null)
                    break;
                  feeType.AddOnProcessState.ProcessStateKey = processStateKey;
                  break;
                }
              }
            }
          }
        }
        // The control value comes from SelectedKey, whatever happened in the row loop above.
        if (gridState.SelectedKey != null)
          return SetControlValue(sourceId, Converter.CastToString(gridState.SelectedKey));
      }
      return Result.Success;
    }

    /// <summary>
    /// Returns the selected key to the source control. The row loop parses the process state key
    /// but has no other effect, apart from throwing if a value is not a number.
    /// </summary>
    public Result ApTypePopupClosed(params object[] info)
    {
      if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
      {
        string sourceId = (string) VContext.Session[SessionPopupSource];
        VContext.Session.Remove(SessionPopupSource);
        GridState gridState = info[0] as GridState;
        if (gridState != null && gridState.SelectedRows.Count > 0)
        {
          foreach (GridState.GridRow selectedRow in gridState.SelectedRows)
          {
            foreach (GridState.GridCell cell in selectedRow.Cells)
            {
              if (cell.Column.ID != null && cell.Column.Bind.CompareTo("ApplicationProcessState.ProcessStateKey") == 0)
              {
                int processStateKey = int.Parse(cell.Value.ToString());
                if (processStateKey > 1)
                  break;
              }
            }
          }
        }
        if (gridState.SelectedKey != null)
          return SetControlValue(sourceId, Converter.CastToString(gridState.SelectedKey));
      }
      return Result.Success;
    }

    /// <summary>
    /// Saves every added row (bAdd true) or updated row (bAdd false) of gApplicationTypes through
    /// the shared m_ApProcessState component. Each row gets its own transaction. The loop stops at
    /// the first failed result, but a row skipped by CheckBeforeAddOrUpdate does not stop it.
    /// </summary>
    private Result OnUseApTypeProcessStateAddUpdate(bool bAdd)
    {
      Result result = Result.Success;
      bool canSave = true;
      GridState gridState = FindGridState("gApplicationTypes");
      IApplicationProcessState processState = (IApplicationProcessState) CompList.GetByID(m_UseProcessState);
      // Nothing is saved unless the parent process state has a code that is neither empty nor a
      // single space.
      if (processState != null && processState.Code.Length > 0 && processState.Code.CompareTo(" ") != 0 && result.IsSuccess)
      {
        try
        {
          // The same method serves add and update; only the row set enumerated differs. A copy of
          // the rows is walked, since AcceptEdits below clears the grid's pending rows.
          IEnumerator rows = bAdd ? new ArrayList(gridState.AddedRows).GetEnumerator() : new ArrayList(gridState.UpdatedRows).GetEnumerator();
          while (result.IsSuccess && rows.MoveNext())
          {
            GridState.GridRow row = (GridState.GridRow) rows.Current;
            IApplicationProcessState apTypeProcessState = (IApplicationProcessState) CompList.GetByID(m_ApProcessState);
            if (apTypeProcessState != null)
            {
              // The shared component is cleared and given the parent's code, so values from the
              // previous row do not carry over.
              apTypeProcessState.Clear();
              apTypeProcessState.Code = processState.Code;
              if (!bAdd)
              {
                // For an update, the row's gcKey cell gives the stored key. With a key above 1,
                // the record is loaded first so that cells not posted keep their stored values.
                GridState.GridCell cell = row.Cells["gcKey"];
                int processStateKey = int.Parse(cell.Value.ToString());
                if (processStateKey > 1)
                {
                  apTypeProcessState.ProcessStateKey = processStateKey;
                  result = apTypeProcessState.LoadByKey();
                }
              }
              // Each cell's bind path names the property that receives its value. The first
              // SetProperty failure stops the copy and skips the save.
              IEnumerator cells = row.Cells.GetEnumerator();
              while (result.IsSuccess && cells.MoveNext())
                result = apTypeProcessState.SetProperty(((GridState.GridCell) cells.Current).Column.Bind, ((GridState.GridCell) cells.Current).Value);
              if (result.IsSuccess)
              {
                // When canSave comes back false, this row is not saved, but result stays
                // successful and the next row is still processed.
                canSave = CheckBeforeAddOrUpdate(apTypeProcessState, !bAdd);
                if (result.IsSuccess && canSave)
                {
                  if (bAdd)
                  {
                    result = apTypeProcessState.BeginTransaction();
                    if (result.IsSuccess)
                    {
                      result = apTypeProcessState.Add();
                      if (result.IsSuccess)
                      {
                        result = apTypeProcessState.CommitTransaction();
                        if (result.IsSuccess)
                        {
                          // The parent's list gets its own copy of the saved row, since the shared
                          // component is cleared for the next row.
                          IApplicationProcessState copy = (IApplicationProcessState) NewComponent(ProcessStateMoniker, CurrentUser);
                          copy.ProcessStateKey = apTypeProcessState.ProcessStateKey;
                          copy.LoadByKey();
                          processState.ApplicationType.ApplicationProcessStates.Add(copy);
                          gridState.AcceptEdits();
                          gridState.Refresh(true);
                        }
                      }
                      else
                        apTypeProcessState.RollBackTransaction();
                    }
                  }
                  else
                  {
                    result = apTypeProcessState.BeginTransaction();
                    if (result.IsSuccess)
                    {
                      result = apTypeProcessState.Update();
                      if (result.IsSuccess)
                      {
                        result = apTypeProcessState.CommitTransaction();
                        if (result.IsSuccess)
                        {
                          // After an update the parent is reloaded from the database instead of
                          // being edited in memory.
                          result = processState.LoadByKey();
                          gridState.AcceptEdits();
                          gridState.Refresh(true);
                        }
                      }
                      else
                        apTypeProcessState.RollBackTransaction();
                    }
                  }
                }
              }
            }
          }
        }
        catch (Exception ex)
        {
          // Any exception turns into a fatal result, and rows already committed stay saved.
          result = new Result(30138L, ResultSeverity.Fatal, "Exception adding grid data", ex);
        }
      }
      return result;
    }

    public Result OnUseApTypeProcessStateCancel()
    {
      return CloseView();
    }

    /// <summary>
    /// Deletes only the first key in the grid's DeletedKeys list, within a transaction, then
    /// removes that key from the parent's ApplicationProcessStates list.
    /// </summary>
    public Result OnUseApTypeProcessStateDelete()
    {
      Result result = Result.Success;
      try
      {
        GridState gridState = (GridState) GetControlValueContaining("gApplicationTypes");
        if (gridState == null || gridState.DeletedKeys.Count == 0)
          return new Result(100L, ResultSeverity.Error, "Could not find grid deleted keys in control list");
        int deletedKey = (int) gridState.DeletedKeys[0];
        IApplicationProcessState processState = (IApplicationProcessState) NewComponent(ProcessStateMoniker, CurrentUser);
        if (processState != null)
        {
          processState.ProcessStateKey = deletedKey;
          result = processState.LoadByKey();
          // LoadByKey's NoDataFound result is handled apart from other successes: the delete is
          // skipped and a message is shown.
          if (result.IsSuccess && result != Result.NoDataFound)
          {
            result = processState.BeginTransaction();
            if (result.IsSuccess)
            {
              try
              {
                result = processState.Delete();
                if (result.IsSuccess)
                {
                  // The parent list drops the key once Delete succeeds; the commit result is
                  // returned but does not decide whether that removal happens.
                  result = processState.CommitTransaction();
                  IApplicationProcessState parent = (IApplicationProcessState) CompList.GetByID(m_UseProcessState);
                  if (parent != null)
                    parent.ApplicationType.ApplicationProcessStates.RemoveByKey(deletedKey);
                }
                else
                  processState.RollBackTransaction();
              }
              catch (Exception ex)
              {
                processState.RollBackTransaction();
                OpenErrorBox(ex);
              }
            }
          }
          else
            OpenMessageBox("Couldn't find the selected application type process state in the system.");
        }
      }
      catch (Exception ex)
      {
        OpenErrorBox(ex);
      }
      return result;
    }

    /// <summary>
    /// Saves the application-type process state edited in the modal view, then closes it.
    /// CurrentMode chooses between Update and Add. Result.NoDataFound serves as a stop signal for
    /// duplicates.
    /// </summary>
    public Result OnUseApTypeProcessStateSave()
    {
      Result result = Result.Success;
      try
      {
        if (ValidatePageControls())
        {
          string currentMode = (string) GetStateValue("CurrentMode");
          IApplicationProcessState apTypeProcessState = (IApplicationProcessState) CompList.GetByID(m_ApProcessState);
          if (apTypeProcessState != null)
          {
            // When only the application type name is known (key 1 or less), its key is looked up
            // by name. The key is copied only when the lookup finds a key above 1.
            if (apTypeProcessState.ApplicationType.ApplicationType.Length > 0 && apTypeProcessState.ApplicationType.ApplicationTypeKey <= 1)
            {
              IApplicationType applicationType = (IApplicationType) ServerApplication.NewComponent(ApplicationTypeMoniker, null, CurrentUser);
              if (applicationType != null)
              {
                applicationType.ApplicationType = apTypeProcessState.ApplicationType.ApplicationType;
                result = applicationType.LoadByID();
                if (result.IsSuccess && applicationType.ApplicationTypeKey > 1)
                  apTypeProcessState.ApplicationType.ApplicationTypeKey = applicationType.ApplicationTypeKey;
              }
            }
            if (result.IsSuccess)
            {
              IApplicationProcessState processState = (IApplicationProcessState) CompList.GetByID(m_UseProcessState);
              if (processState != null)
              {
                // Duplicate check against the parent's list: in Add mode, any entry with the same
                // application type key blocks the save. In Update mode, a match is allowed only if
                // it is the same process state record.
                foreach (IApplicationProcessState existing in processState.ApplicationType.ApplicationProcessStates)
                {
                  if (existing.ApplicationType.ApplicationTypeKey == apTypeProcessState.ApplicationType.ApplicationTypeKey)
                  {
                    if (currentMode == "Add")
                    {
                      result = Result.NoDataFound;
                      OpenMessageBox("Found existing Application Type");
                      break;
                    }
                    if (existing.ProcessStateKey == apTypeProcessState.ProcessStateKey)
                      break;
                    result = Result.NoDataFound;
                    OpenMessageBox("Found existing Application Type");
                    break;
                  }
                }
              }
            }
            if (result.IsSuccess && result != Result.NoDataFound)
            {
              result = apTypeProcessState.BeginTransaction();
              if (result.IsSuccess)
              {
                if (currentMode.CompareTo("Update") == 0)
                {
                  result = apTypeProcessState.Update();
                }
                else
                {
                  // Only new records get AddedBy and AddedDateTime stamps.
                  apTypeProcessState.AddedBy = CurrentUser.UserName;
                  apTypeProcessState.AddedDateTime = ServerApplication.GetDateNow();
                  result = apTypeProcessState.Add();
                }
                if (result.IsSuccess)
                {
                  result = apTypeProcessState.CommitTransaction();
                  // The name of the refresh handler below is passed to CloseModalView.
                  CloseModalView("OnUseApTypeRefreshGrid");
                }
                else
                  apTypeProcessState.RollBackTransaction();
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        OpenErrorBox(ex);
      }
      return result;
    }

    /// <summary>
    /// Refreshes the application types grid, then reloads the parent process state. Both are
    /// skipped when the parent's code is empty or a single space.
    /// </summary>
    public Result OnUseApTypeRefreshGrid()
    {
      Result result = Result.Success;
      IApplicationProcessState processState = (IApplicationProcessState) CompList.GetByID(m_UseProcessState);
      if (processState != null && processState.Code.Length > 0 && processState.Code.CompareTo(" ") != 0)
      {
        GridState gridState = (GridState) GetControlValueContaining(GetGridName("gApplicationTypes"));
        if (gridState != null)
          gridState.Refresh(true);
        result = processState.LoadByKey();
      }
      return result;
    }

    /// <summary>
    /// In Update mode, the first item of the license group navigation bar gets a different
    /// ViewAccessId. Exceptions show in an error box, and the method still returns Success.
    /// </summary>
    private Result InitialLoadLicenseGroup()
    {
      Result result = Result.Success;
      try
      {
        if ((string) GetStateValue("CurrentMode") == "Update")
        {
          NavigationBar navigationBar = (NavigationBar) FindControl("NBUseContractorLicenseGroup");
          if (navigationBar != null)
            navigationBar.Items[0].ViewAccessId = 6930;
        }
      }
      catch (Exception ex)
      {
        OpenErrorBox(ex);
      }
      return result;
    }

    /// <summary>
    /// Checks a row's contractor license type only when it has a code. A failure or NoDataFound
    /// puts a validation message on the grid's license type column and is returned to the caller.
    /// </summary>
    private Result ValidateContractorLicenseType(ILicenseGroupType lgt)
    {
      Result result = Result.Success;
      if (lgt.ContractorLicenseType.Code != null && lgt.ContractorLicenseType.Code.Length > 0)
      {
        result = lgt.ContractorLicenseType.CheckInDatabase();
        if (result.HasFailed || result.IsNoDataFound)
        {
          SetValidationMessage(GetGridName("gLicenseGroupTypes") + "!GDColContractorLicenseType", "Invalid value for Required License Type");
        }
      }
      return result;
    }

    /// <summary>
    /// Saves the added or updated license group type rows of the given grid under the license group
    /// held in CompList. When that group is not loaded yet, SaveGridData is used instead.
    /// </summary>
    private Result AddContractorLicense(bool bAdd, GridState grid)
    {
      Result result = Result.Success;
      try
      {
        Result validation = Result.Success;
        ILicenseGroup licenseGroup = (ILicenseGroup) CompList.GetByID(m_LicGroup);
        // licenseGroup is used without a null check, so an unregistered LicenseGroup throws and
        // ends up in the catch below.
        if (!licenseGroup.IsLoaded)
        {
          result = SaveGridData();
        }
        else
        {
          // The posted rows are walked over a copy, since AcceptEdits after each saved row changes
          // the grid's row lists.
          IEnumerator rows = new ArrayList(bAdd ? grid.AddedRows : grid.UpdatedRows).GetEnumerator();
          while (result.IsSuccess && rows.MoveNext())
          {
            GridState.GridRow row = (GridState.GridRow) rows.Current;
            // Each row gets a fresh component, so no values carry over between rows.
            ILicenseGroupType licenseGroupType = (ILicenseGroupType) ServerApplication.NewComponent("Welririx.CDR.Use.LicenseGroupType", null, CurrentUser);
            if (result.IsSuccess && licenseGroupType != null)
            {
              if (!bAdd)
              {
                // In update mode, the gcKey cell gives the stored key. With a key above 1, the
                // record is loaded before the posted cells overwrite it.
                GridState.GridCell cell = row.Cells["gcKey"];
                int licenseGroupTypeKey = int.Parse(cell.Value.ToString());
                if (licenseGroupTypeKey > 1)
                {
                  licenseGroupType.LicenseGroupTypeKey = licenseGroupTypeKey;
                  result = licenseGroupType.LoadByKey();
                }
              }
              IEnumerator cells = row.Cells.GetEnumerator();
              while (result.IsSuccess && cells.MoveNext())
                result = licenseGroupType.SetProperty(((GridState.GridCell) cells.Current).Column.Bind, ((GridState.GridCell) cells.Current).Value);
              // Validation runs even after a failed SetProperty. A row that fails validation is
              // skipped without changing result, so later rows are still processed.
              validation = ValidateContractorLicenseType(licenseGroupType);
              if (result.IsSuccess && validation.IsSuccess && !validation.IsNoDataFound)
              {
                // Each saved row is tied to the current group's key, whatever the posted cells
                // held.
                licenseGroupType.LicenseGroup.LicenseGroupKey = licenseGroup.LicenseGroupKey;
                result = licenseGroupType.BeginTransaction();
                if (result.IsSuccess)
                {
                  if (bAdd)
                  {
                    result = licenseGroupType.Add();
                  }
                  else
                  {
                    result = licenseGroupType.Update();
                  }
                  if (result.IsSuccess)
                  {
                    result = licenseGroupType.CommitTransaction();
                    if (result.IsSuccess)
                    {
                      // Added rows are appended to the group's in-memory collection; after an
                      // update the group is reloaded instead.
                      if (bAdd)
                        result = licenseGroup.LicenseGroupTypes.Add(licenseGroupType);
                      else
                          result = licenseGroup.LoadByKey();
                      grid.AcceptEdits();
                      grid.Refresh(true);
                    }
                  }
                  else
                    result += licenseGroupType.RollBackTransaction();
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        // The result in effect when the exception happened is returned; the error itself shows
        // only in the error box.
        OpenErrorBox(ex);
        return result;
      }
      return result;
    }

    /// <summary>
    /// Adds a "Required Licenses" child under nodeID in the process manager tree, but only for
    /// users with ViewProfLicenseAccessID. State key 1 produces an LCAT_ node; any other state key
    /// produces a PSL_ node. LoadContractorLicensesGrid parses both kinds of key.
    /// </summary>
    private Result AddContractorLicenseNode(int dApTypeKey, int dProcStateKey, string nodeID)
    {
      Result result = Result.Success;
      try
      {
        if (CurrentUser.HasAccess(ViewProfLicenseAccessID))
        {
          if (dProcStateKey == 1)
          {
            // The key replaces the first four characters of the parent node id with "LCAT_": for
            // example, "ABCD15@AT" becomes "LCAT_15@AT".
            TreeNodeWeb treeNodeWeb = new TreeNodeWeb("LCAT_" + nodeID.Substring(4), "Required Licenses");
            treeNodeWeb.IconUrl = "none";
            // Each added node is followed by CmdNoMoreTreeNodes for the new node's key.
            Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, treeNodeWeb, true));
            Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "LCAT_" + nodeID.Substring(4)));
          }
          else
          {
            // For application type 7 and state 3 the key is "PSL_7@3".
            string nodeKey = "PSL_" + dApTypeKey.ToString() + "@" + dProcStateKey.ToString();
            TreeNodeWeb treeNodeWeb = new TreeNodeWeb(nodeKey, "Required Licenses");
            treeNodeWeb.IconUrl = "none";
            Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, treeNodeWeb, true));
            Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, nodeKey));
          }
        }
        return result;
      }
      catch (Exception ex)
      {
        OpenErrorBox(ex);
        return result;
      }
    }

    /// <summary>
    /// Loads the license group collection for a selected tree node and, if bSwapView is set, shows
    /// the matching grid control. bHandled is always set to true. Exceptions appear in an error
    /// box.
    /// </summary>
    private void LoadContractorLicensesGrid(string nodeID, bool bSwapView, out bool bHandled)
    {
      bHandled = true;
      try
      {
        if (nodeID.StartsWith("PSL_"))
        {
          ILicenseGroupCollection licenseGroups = (ILicenseGroupCollection) CompList.GetByID(m_LicGroupColl);
          // An existing collection in CompList is cleared and reused; otherwise one is created and
          // registered under m_LicGroupColl.
          if (licenseGroups != null)
            licenseGroups.Clear();
          else
          {
            licenseGroups = (ILicenseGroupCollection) ServerApplication.NewComponent("Welririx.CDR.Use.LicenseGroupCollection", null, CurrentUser);
            CompList.Add(licenseGroups, m_LicGroupColl);
          }
          if (licenseGroups != null)
          {
            SaveStateValue("PROCESSSTATE", "Licenses");
            // For "PSL_7@3", the application type is the text between index 4 and the last '@'
            // ("7"), and the state is the text after it ("3"). "PSL_7@" gives state 1.
            licenseGroups.ApplicationType = int.Parse(nodeID.Substring(4, nodeID.LastIndexOf("@") - 4));
            // The state follows the '@'; with nothing after it, state 1 is used.
            if (nodeID.LastIndexOf("@") < nodeID.Length - 1)
              licenseGroups.AddOnProcessState = int.Parse(nodeID.Substring(nodeID.LastIndexOf("@") + 1));
            else
              licenseGroups.AddOnProcessState = 1;
            // When the view is not swapped, the existing license grid is refreshed before the
            // collection loads.
            if (!bSwapView)
            {
              GridState gridState = (GridState) GetControlValueContaining("gContractorLicenseGrid");
              if (gridState != null)
                gridState.Refresh(true);
            }
            licenseGroups.Load();
            if (bSwapView)
            {
              CmdSwapView cmdSwapView;
              SwapView("uccTypes", PagePath + "/UseContractorLicensesGrid.ascx", out cmdSwapView);
            }
          }
          else
            OpenMessageBox("Failed to create LicenseGroupCollection component.");
        }
        else if (nodeID.StartsWith("LCAT_"))
        {
          ILicenseGroupCollection licenseGroups = (ILicenseGroupCollection) CompList.GetByID(m_LicGroupColl);
          if (licenseGroups != null)
            licenseGroups.Clear();
          else
          {
            licenseGroups = (ILicenseGroupCollection) ServerApplication.NewComponent("Welririx.CDR.Use.LicenseGroupCollection", null, CurrentUser);
            CompList.Add(licenseGroups, m_LicGroupColl);
          }
          if (licenseGroups != null)
          {
            SaveStateValue("PROCESSSTATE", "Licenses");
            // The application type lies between the prefix and the last "@AT": for example,
            // "LCAT_15@AT" gives 15. An id without "@AT" makes Substring throw, which the catch
            // below handles.
            licenseGroups.ApplicationType = int.Parse(nodeID.Substring(5, nodeID.LastIndexOf("@AT") - 5));
            if (!bSwapView)
            {
              GridState gridState = (GridState) GetControlValueContaining("gContractorLicenseGrid");
              if (gridState != null)
                gridState.Refresh(true);
            }
            licenseGroups.Load();
            if (bSwapView)
            {
              CmdSwapView cmdSwapView;
              SwapView("uccTypes", PagePath + "/UseContractorLicensesGridAddOn.ascx", out cmdSwapView);
            }
          }
          else
            OpenMessageBox("Failed to create LicenseGroupCollection component.");
        }
        else
        {
          // Any other node brings back the application types grid.
          CmdSwapView cmdSwapView;
          SwapView("uccTypes", PagePath + "/UseApplicationTypesGrid.ascx", out cmdSwapView);
        }
      }
      catch (Exception ex)
      {
        OpenErrorBox(ex);
      }
    }

    /// <summary>
    /// Checks only the first added row (for an add) or the first updated row (for a change) against
    /// the group's existing types. If that row's license type code and group number are not already
    /// present, the rows are saved through AddContractorLicense.
    /// </summary>
    public Result ValidateContractorLicenseTypes(GridState grid, bool bAddLicense)
    {
      Result result = Result.Success;
      ILicenseGroup licenseGroup = (ILicenseGroup) CompList.GetByID(m_LicGroup);
      if (licenseGroup != null && grid != null)
      {
        string message = "";
        bool isDuplicate = false;
        string validationValue = "";
        short groupNumber = 0;
        if (bAddLicense)
        {
          validationValue = grid.AddedRows[0].Cells["GDColContractorLicenseType"].Value.ToString();
          // The group number cell must hold a boxed short; the cast throws for any other boxed
          // type.
          groupNumber = (short) grid.AddedRows[0].Cells["GDColGroupNumber"].Value;
        }
        else
        {
          validationValue = grid.UpdatedRows[0].Cells["GDColContractorLicenseType"].Value.ToString();
          groupNumber = (short) grid.UpdatedRows[0].Cells["GDColGroupNumber"].Value;
        }
        foreach (ILicenseGroupType licenseGroupType in licenseGroup.LicenseGroupTypes)
        {
          // A duplicate is an existing type with the same code and group number. It yields a
          // message such as "ELEC already present for group 2." and marks the collection dirty.
          if (validationValue == licenseGroupType.ContractorLicenseType.Code && groupNumber == licenseGroupType.GroupNumber)
          {
            isDuplicate = true;
            licenseGroup.LicenseGroupTypes.SetDirty();
            message = message + validationValue + " already present for group " + groupNumber.ToString() + ".";
            break;
          }
        }
        if (isDuplicate)
        {
          // On a duplicate the grid is refreshed and nothing is saved, and result stays Success.
          grid.Refresh(true);
          SetValidationMessage(GetDecoratedName("gLicenseGroupTypes"), message);
        }
        else
          result = AddContractorLicense(bAddLicense, grid);
      }
      return result;
    }

    /// <summary>
    /// Sends added rows from gLicenseGroupTypes through the duplicate check and, if they pass, on
    /// to the save.
    /// </summary>
    public Result OnContractorLicenseTypeAdd()
    {
      GridState gridState = (GridState) GetControlValueContaining("gLicenseGroupTypes");
      return ValidateContractorLicenseTypes(gridState, true);
    }

    /// <summary>
    /// Does the same as OnContractorLicenseTypeAdd, but for updated rows.
    /// </summary>
    public Result OnContractorLicenseTypeChange()
    {
      GridState gridState = (GridState) GetControlValueContaining("gLicenseGroupTypes");
      return ValidateContractorLicenseTypes(gridState, false);
    }

  }
}
