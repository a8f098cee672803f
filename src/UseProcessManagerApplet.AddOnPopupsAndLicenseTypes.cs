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
    /// Handles the inspection add-on pick-list closing. info[0] must be a GridState and the session
    /// must still name the control that opened the popup; otherwise nothing is written and Success
    /// is returned.
    /// </summary>
    public Result InspectionAddOnPopupClosed(params object[] info)
    {
      string str = "";
      if (info != null && info.Length > 0 && info[0] is GridState && base.VContext.Session[this.SessionPopupSource] != null)
      {
        string index = (string) base.VContext.Session[this.SessionPopupSource];
        // The popup source is removed before the selection is examined, so a second close event
        // for the same popup finds no target and does nothing.
        base.VContext.Session.Remove(this.SessionPopupSource);
        GridState gridState = info[0] as GridState;
        if (gridState != null && gridState.SelectedRows.Count > 0)
        {
          // Every selected row is scanned, and the break only leaves the cell loop, so with
          // several selected rows the Code of the last row wins. With no matching column the value
          // stays empty and no control is set.
          foreach (GridState.GridRow selectedRow in (CollectionBase) gridState.SelectedRows)
          {
            foreach (GridState.GridCell cell in (CollectionBase) selectedRow.Cells)
            {
              // Cells are matched on their Bind path, not their column ID; cells whose column has
              // no ID are skipped.
              if (cell.Column.ID != (string) null && cell.Column.Bind.CompareTo("ApplicationProcessState.Code") == 0)
              {
                str = cell.Value.ToString();
                break;
              }
            }
          }
        }
        // An empty Code leaves the target control unchanged rather than clearing it.
        if (str != "")
          return this.SetControlValue(index, (object) str);
      }
      return Result.Success;
    }

    /// <summary>
    /// Handles the review add-on pick-list. Unlike the inspection handler it writes the selected
    /// key, not a Code column, into the control named in session.
    /// </summary>
    public Result ReviewAddOnPopupClosed(params object[] info)
    {
      if (info != null && info.Length > 0 && info[0] is GridState && base.VContext.Session[this.SessionPopupSource] != null)
      {
        string index = (string) base.VContext.Session[this.SessionPopupSource];
        base.VContext.Session.Remove(this.SessionPopupSource);
        GridState gridState = info[0] as GridState;
        if (gridState != null && gridState.SelectedKey != null)
          return this.SetControlValue(index, (object) Converter.CastToString(gridState.SelectedKey));
      }
      return Result.Success;
    }

    /// <summary>
    /// Same as the review handler but without the null test on gridState; the is-check above
    /// already rules out a null info[0].
    /// </summary>
    public Result ProcessStatePopupClosed(params object[] info)
    {
      if (info != null && info.Length > 0 && info[0] is GridState && base.VContext.Session[this.SessionPopupSource] != null)
      {
        string index = (string) base.VContext.Session[this.SessionPopupSource];
        base.VContext.Session.Remove(this.SessionPopupSource);
        GridState gridState = info[0] as GridState;
        if (gridState.SelectedKey != null)
          return this.SetControlValue(index, (object) Converter.CastToString(gridState.SelectedKey));
      }
      return Result.Success;
    }

    /// <summary>
    /// Handles the condition add-on pick-list; the selected key is written into the control that
    /// opened the popup.
    /// </summary>
    public Result ConditionAddOnPopupClosed(params object[] info)
    {
      if (info != null && info.Length > 0 && info[0] is GridState && base.VContext.Session[this.SessionPopupSource] != null)
      {
        string index = (string) base.VContext.Session[this.SessionPopupSource];
        base.VContext.Session.Remove(this.SessionPopupSource);
        GridState gridState = info[0] as GridState;
        if (gridState != null && gridState.SelectedKey != null)
          return this.SetControlValue(index, (object) Converter.CastToString(gridState.SelectedKey));
      }
      return Result.Success;
    }

    /// <summary>
    /// Handles the fee add-on pick-list. Besides setting the target control, it copies the chosen
    /// process state key onto the FeeType component's add-on process state.
    /// </summary>
    public Result FeeAddOnPopupClosed(params object[] info)
    {
      if (info != null && info.Length > 0 && info[0] is GridState && base.VContext.Session[this.SessionPopupSource] != null)
      {
        string index = (string) base.VContext.Session[this.SessionPopupSource];
        base.VContext.Session.Remove(this.SessionPopupSource);
        GridState gridState = info[0] as GridState;
        if (gridState != null && gridState.SelectedRows.Count > 0)
        {
          foreach (GridState.GridRow selectedRow in (CollectionBase) gridState.SelectedRows)
          {
            foreach (GridState.GridCell cell in (CollectionBase) selectedRow.Cells)
            {
              if (cell.Column.ID != (string) null && cell.Column.Bind.CompareTo("ApplicationProcessState.ProcessStateKey") == 0)
              {
                // int.Parse throws on a non-numeric cell value; nothing here catches it.
                int processStateKey = int.Parse(cell.Value.ToString());
                // Keys of 1 or less are not copied, so a selection of key 1 leaves the FeeType's
                // add-on process state unchanged. The same "greater than 1" test is used for every
                // key in this class.
                if (processStateKey > 1)
                {
                  // If no FeeType component is registered, the fee side is skipped but the
                  // selected key is still written to the control below.
                  IFeeType byId = (IFeeType) this.CompList.GetByID("FeeType");
                  if (byId == null)
                    break;
                  ((IApplicationProcessStateBase) ((IFeeTypeBase) byId).AddOnProcessState).ProcessStateKey = processStateKey;
                  // Only the first matching cell of a row is applied; later selected rows can
                  // overwrite the key.
                  break;
                }
              }
            }
          }
        }
        // gridState is dereferenced here without the null test above; the is-check on info[0] is
        // what keeps it non-null.
        if (gridState.SelectedKey != null)
          return this.SetControlValue(index, (object) Converter.CastToString(gridState.SelectedKey));
      }
      return Result.Success;
    }

    /// <summary>
    /// Handles the application type pick-list. The row scan only parses the process state key and
    /// does nothing with it; only the selected key reaches the control.
    /// </summary>
    public Result ApTypePopupClosed(params object[] info)
    {
      if (info != null && info.Length > 0 && info[0] is GridState && base.VContext.Session[this.SessionPopupSource] != null)
      {
        string index = (string) base.VContext.Session[this.SessionPopupSource];
        base.VContext.Session.Remove(this.SessionPopupSource);
        GridState gridState = info[0] as GridState;
        if (gridState != null && gridState.SelectedRows.Count > 0)
        {
          foreach (GridState.GridRow selectedRow in (CollectionBase) gridState.SelectedRows)
          {
            foreach (GridState.GridCell cell in (CollectionBase) selectedRow.Cells)
            {
              if (cell.Column.ID != (string) null && cell.Column.Bind.CompareTo("ApplicationProcessState.ProcessStateKey") == 0)
              {
                int processStateKey = int.Parse(cell.Value.ToString());
                if (processStateKey > 1)
                  break;
              }
            }
          }
        }
        if (gridState.SelectedKey != null)
          return this.SetControlValue(index, (object) Converter.CastToString(gridState.SelectedKey));
      }
      return Result.Success;
    }

    /// <summary>
    /// Saves added (bAdd) or updated rows of gApplicationTypes as ApplicationTypeProcessState
    /// records, one transaction per row. It needs a parent ApplicationProcessState whose Code is
    /// neither empty nor a single space. The first failed result stops the loop and is returned.
    /// </summary>
    private Result OnUseApTypeProcessStateAddUpdate(bool bAdd)
    {
      Result result = Result.Success;
      bool flag = true;
      GridState gridState = this.FindGridState("gApplicationTypes");
      IApplicationProcessState byId1 = (IApplicationProcessState) this.CompList.GetByID("ApplicationProcessState");
      if (byId1 != null && ((IApplicationProcessStateBase) byId1).Code.Length > 0 && (((IApplicationProcessStateBase) byId1).Code.CompareTo(" ") != 0 && result.IsSuccess))
      {
        try
        {
          // The same method serves add and update; only the row set enumerated differs. A copy of
          // the rows is walked, since AcceptEdits below clears the grid's pending rows.
          IEnumerator enumerator = bAdd ? new ArrayList(gridState.AddedRows).GetEnumerator() : new ArrayList(gridState.UpdatedRows).GetEnumerator();
          while (result.IsSuccess && enumerator.MoveNext())
          {
            GridState.GridRow current = (GridState.GridRow) enumerator.Current;
            // One shared component is reused for every row, so it is cleared and given the parent
            // Code before each row's values are applied.
            IApplicationProcessState byId2 = (IApplicationProcessState) this.CompList.GetByID("ApplicationTypeProcessState");
            if (byId2 != null)
            {
              ((IReadOnlyComponent) byId2).Clear();
              ((IApplicationProcessStateBase) byId2).Code = ((IApplicationProcessStateBase) byId1).Code;
              // For updates the stored record is loaded first from the row's gcKey, so columns
              // absent from the grid keep their database values. A key of 1 or less skips the
              // load, and the row is then saved from grid values alone.
              if (!bAdd)
              {
                GridState.GridCell cell = current.Cells["gcKey"];
                int processStateKey = int.Parse(cell.Value.ToString());
                if (processStateKey > 1)
                {
                  ((IApplicationProcessStateBase) byId2).ProcessStateKey = processStateKey;
                  result = ((IComponent) byId2).LoadByKey();
                }
              }
              // Each cell is pushed onto the component through its Bind path; the first property
              // that fails to set stops the copy and the row is not saved.
              IEnumerator enumerator1 = ((IEnumerable) current.Cells).GetEnumerator();
              while (result.IsSuccess && enumerator1.MoveNext())
                result = ((IComponent) byId2).SetProperty(((GridState.GridCell) enumerator1.Current).Column.Bind, ((GridState.GridCell) enumerator1.Current).Value);
              if (result.IsSuccess)
              {
                // A false duplicate check skips the save for this row without setting a failure
                // result, so the loop moves on to the next row.
                flag = this.CheckBeforeAddOrUpdate(byId2, !bAdd);
                if (result.IsSuccess && flag)
                {
                  if (bAdd)
                  {
                    result = ((IComponent) byId2).BeginTransaction();
                    if (result.IsSuccess)
                    {
                      result = ((IComponent) byId2).Add();
                      if (result.IsSuccess)
                      {
                        result = ((IComponent) byId2).CommitTransaction();
                        if (result.IsSuccess)
                        {
                          // The parent's list gets its own copy of the saved row, since the shared
                          // component is cleared for the next row.
                          IApplicationProcessState componentApplicationProcessState = (IApplicationProcessState) this.NewComponent("Welririx.CDR.Use.ApplicationProcessState", this.CurrentUser);
                          ((IApplicationProcessStateBase) componentApplicationProcessState).ProcessStateKey = ((IApplicationProcessStateBase) byId2).ProcessStateKey;
                          ((IComponent) componentApplicationProcessState).LoadByKey();
                          ((IComponentCollection) ((IApplicationTypeBase) ((IApplicationProcessStateBase) byId1).ApplicationType).ApplicationProcessStates).Add((IComponent) componentApplicationProcessState);
                          gridState.AcceptEdits();
                          gridState.Refresh(true);
                        }
                      }
                      else
                        ((IComponent) byId2).RollBackTransaction();
                    }
                  }
                  else
                  {
                    result = ((IComponent) byId2).BeginTransaction();
                    if (result.IsSuccess)
                    {
                      result = ((IComponent) byId2).Update();
                      if (result.IsSuccess)
                      {
                        result = ((IComponent) byId2).CommitTransaction();
                        if (result.IsSuccess)
                        {
                          // After an update the parent is reloaded rather than patched, so its
                          // child list reflects the stored state.
                          result = ((IComponent) byId1).LoadByKey();
                          gridState.AcceptEdits();
                          gridState.Refresh(true);
                        }
                      }
                      else
                        ((IComponent) byId2).RollBackTransaction();
                    }
                  }
                }
              }
            }
          }
        }
        catch (Exception ex)
        {
          // Any exception, including a bad gcKey parse, becomes one Fatal result. A transaction
          // already begun is not rolled back here.
          result = new Result(30138L, ResultSeverity.Fatal, "Exception adding grid data", ex);
        }
      }
      return result;
    }

    public Result OnUseApTypeProcessStateCancel()
    {
      return this.CloseView();
    }

    /// <summary>
    /// Deletes one application type process state. Only the first deleted key of gApplicationTypes
    /// is handled; a missing grid or an empty key list returns an Error result.
    /// </summary>
    public Result OnUseApTypeProcessStateDelete()
    {
      Result result = Result.Success;
      try
      {
        GridState gridState = (GridState) this.GetControlValueContaining("gApplicationTypes");
        if (gridState == null || gridState.DeletedKeys.Count == 0)
          return new Result(100L, ResultSeverity.Error, "Could not find grid deleted keys in control list");
        // The deleted key is cast straight to int; any other boxed type throws and is reported
        // through the outer catch.
        int deletedKey = (int) gridState.DeletedKeys[0];
        IApplicationProcessState componentApplicationProcessState = (IApplicationProcessState) this.NewComponent("Welririx.CDR.Use.ApplicationProcessState", this.CurrentUser);
        if (componentApplicationProcessState != null)
        {
          ((IApplicationProcessStateBase) componentApplicationProcessState).ProcessStateKey = deletedKey;
          result = ((IComponent) componentApplicationProcessState).LoadByKey();
          // Result.NoDataFound counts as success, so it is tested separately to avoid deleting a
          // record that was never loaded.
          if (result.IsSuccess && result != Result.NoDataFound)
          {
            result = ((IComponent) componentApplicationProcessState).BeginTransaction();
            if (result.IsSuccess)
            {
              try
              {
                result = ((IComponent) componentApplicationProcessState).Delete();
                if (result.IsSuccess)
                {
                  // The parent's child list is updated after the commit even when the commit
                  // result is a failure.
                  result = ((IComponent) componentApplicationProcessState).CommitTransaction();
                  IApplicationProcessState byId = (IApplicationProcessState) this.CompList.GetByID("ApplicationProcessState");
                  if (byId != null)
                    ((IComponentCollection) ((IApplicationTypeBase) ((IApplicationProcessStateBase) byId).ApplicationType).ApplicationProcessStates).RemoveByKey((object) deletedKey);
                }
                else
                  ((IComponent) componentApplicationProcessState).RollBackTransaction();
              }
              catch (Exception ex)
              {
                ((IComponent) componentApplicationProcessState).RollBackTransaction();
                this.OpenErrorBox(ex);
              }
            }
          }
          else
            this.OpenMessageBox("Couldn't find the selected application type process state in the system.");
        }
      }
      catch (Exception ex)
      {
        this.OpenErrorBox(ex);
      }
      return result;
    }

    /// <summary>
    /// Saves the ApplicationTypeProcessState from the modal form. CurrentMode "Update" updates the
    /// record; any other mode adds it. Duplicates are refused with a message.
    /// </summary>
    public Result OnUseApTypeProcessStateSave()
    {
      Result result = Result.Success;
      try
      {
        if (this.ValidatePageControls())
        {
          string stateValue = (string) this.GetStateValue("CurrentMode");
          IApplicationProcessState byId1 = (IApplicationProcessState) this.CompList.GetByID("ApplicationTypeProcessState");
          if (byId1 != null)
          {
            // A typed application type name with no real key (1 or less) is resolved to its key by
            // loading by ID. If that lookup fails, result stays failed and nothing is saved.
            if (((IApplicationTypeBase) ((IApplicationProcessStateBase) byId1).ApplicationType).ApplicationType.Length > 0 && ((IApplicationTypeBase) ((IApplicationProcessStateBase) byId1).ApplicationType).ApplicationTypeKey <= 1)
            {
              IApplicationType componentApplicationType = (IApplicationType) ServerApplication.NewComponent("Welririx.CDR.Use.ApplicationType", (IComponent) null, this.CurrentUser);
              if (componentApplicationType != null)
              {
                ((IApplicationTypeBase) componentApplicationType).ApplicationType = ((IApplicationTypeBase) ((IApplicationProcessStateBase) byId1).ApplicationType).ApplicationType;
                result = ((IComponent) componentApplicationType).LoadByID();
                if (result.IsSuccess && ((IApplicationTypeBase) componentApplicationType).ApplicationTypeKey > 1)
                  ((IApplicationTypeBase) ((IApplicationProcessStateBase) byId1).ApplicationType).ApplicationTypeKey = ((IApplicationTypeBase) componentApplicationType).ApplicationTypeKey;
              }
            }
            if (result.IsSuccess)
            {
              IApplicationProcessState byId2 = (IApplicationProcessState) this.CompList.GetByID("ApplicationProcessState");
              if (byId2 != null)
              {
                // Duplicate rule: in Add mode any existing state on the same application type is a
                // duplicate. In Update mode a match counts only when the process state key
                // differs, so a record may be saved over itself.
                foreach (IApplicationProcessState byId3 in (IEnumerable) ((IApplicationTypeBase) ((IApplicationProcessStateBase) byId2).ApplicationType).ApplicationProcessStates)
                {
                  if (((IApplicationTypeBase) ((IApplicationProcessStateBase) byId3).ApplicationType).ApplicationTypeKey == ((IApplicationTypeBase) ((IApplicationProcessStateBase) byId1).ApplicationType).ApplicationTypeKey)
                  {
                    if (stateValue == "Add")
                    {
                      // NoDataFound is used as a "stop" marker. It still reads as success, hence
                      // the extra test before saving.
                      result = Result.NoDataFound;
                      this.OpenMessageBox("Found existing Application Type");
                      break;
                    }
                    if (((IApplicationProcessStateBase) byId3).ProcessStateKey == ((IApplicationProcessStateBase) byId1).ProcessStateKey)
                      break;
                    result = Result.NoDataFound;
                    this.OpenMessageBox("Found existing Application Type");
                    break;
                  }
                }
              }
            }
            if (result.IsSuccess && result != Result.NoDataFound)
            {
              result = ((IComponent) byId1).BeginTransaction();
              if (result.IsSuccess)
              {
                if (stateValue.CompareTo("Update") == 0)
                {
                  result = ((IComponent) byId1).Update();
                }
                else
                {
                  ((IComponent) byId1).AddedBy = ((IAccessUserBase) this.CurrentUser).UserName;
                  ((IComponent) byId1).AddedDateTime = ServerApplication.GetDateNow();
                  result = ((IComponent) byId1).Add();
                }
                if (result.IsSuccess)
                {
                  result = ((IComponent) byId1).CommitTransaction();
                  // The modal closes and the grid refreshes even if the commit fails.
                  this.CloseModalView("OnUseApTypeRefreshGrid");
                }
                else
                  ((IComponent) byId1).RollBackTransaction();
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        this.OpenErrorBox(ex);
      }
      return result;
    }

    /// <summary>
    /// Refreshes the types grid, then reloads the parent ApplicationProcessState so its child list
    /// matches the database. It does nothing when the parent Code is empty or a single space.
    /// </summary>
    public Result OnUseApTypeRefreshGrid()
    {
      Result result = Result.Success;
      IApplicationProcessState byId = (IApplicationProcessState) this.CompList.GetByID("ApplicationProcessState");
      if (byId != null && ((IApplicationProcessStateBase) byId).Code.Length > 0 && ((IApplicationProcessStateBase) byId).Code.CompareTo(" ") != 0)
      {
        string gridName = this.GetGridName("gApplicationTypes");
        GridState controlValueContaining = (GridState) this.GetControlValueContaining(gridName);
        if (controlValueContaining != null)
          controlValueContaining.Refresh(true);
        result = ((IComponent) byId).LoadByKey();
      }
      return result;
    }

    /// <summary>
    /// In Update mode, gives the first navigation bar item view access id 6930. Any other mode
    /// leaves the bar unchanged.
    /// </summary>
    private Result InitialLoadLicenseGroup()
    {
      Result result = Result.Success;
      try
      {
        string stateValue = (string) this.GetStateValue("CurrentMode");
        if (stateValue == "Update")
        {
          NavigationBar controlContaining = (NavigationBar) this.FindControl("NBUseContractorLicenseGroup");
          if (controlContaining != null)
            controlContaining.Items[0].ViewAccessId = 6930;
        }
      }
      catch (Exception ex)
      {
        this.OpenErrorBox(ex);
      }
      return result;
    }

    /// <summary>
    /// Checks that a filled-in contractor licence type exists in the database. An empty or null
    /// Code passes without a lookup. On failure or no data, a grid column validation message is set
    /// and that result is returned.
    /// </summary>
    private Result ValidateContractorLicenseType(ILicenseGroupType lgt)
    {
      Result result = Result.Success;
      if (((IComponentCode) ((ILicenseGroupTypeBase) lgt).ContractorLicenseType).Code != null && ((IComponentCode) ((ILicenseGroupTypeBase) lgt).ContractorLicenseType).Code.Length > 0)
      {
        result = ((IComponent) ((ILicenseGroupTypeBase) lgt).ContractorLicenseType).CheckInDatabase();
        if (result.HasFailed || result.IsNoDataFound)
        {
            string gridName1 = this.GetGridName("gLicenseGroupTypes");
            string validationMessageName = gridName1 + "!GDColContractorLicenseType";
          this.SetValidationMessage(validationMessageName, "Invalid value for Required License Type");
        }
      }
      return result;
    }

    /// <summary>
    /// Saves added or updated licence group type rows under the current LicenseGroup. If that group
    /// is not loaded yet, the whole grid is handed to SaveGridData instead.
    /// </summary>
    private Result AddContractorLicense(bool bAdd, GridState grid)
    {
      Result result = Result.Success;
      try
      {
        Result result1 = Result.Success;
        ILicenseGroup byId1 = (ILicenseGroup) this.CompList.GetByID("LicenseGroup");
        // byId1 is used without a null check, so an unregistered LicenseGroup throws and ends up
        // in the catch below.
        if (!((IReadOnlyComponent) byId1).IsLoaded)
        {
          result = this.SaveGridData();
        }
        else
        {
          // The posted rows are walked over a copy, since AcceptEdits after each saved row changes
          // the grid's row lists.
          IEnumerator enumerator = new ArrayList(bAdd ? grid.AddedRows : grid.UpdatedRows).GetEnumerator();
          while (result.IsSuccess && enumerator.MoveNext())
          {
            GridState.GridRow current = (GridState.GridRow) enumerator.Current;
            ILicenseGroupType componentLicenseGroupType = (ILicenseGroupType) ServerApplication.NewComponent("Welririx.CDR.Use.LicenseGroupType", (IComponent) null, this.CurrentUser);
            if (result.IsSuccess && componentLicenseGroupType != null)
            {
              if (!bAdd)
              {
                GridState.GridCell cell = current.Cells["gcKey"];
                int licenseGroupTypeKey = int.Parse(cell.Value.ToString());
                if (licenseGroupTypeKey > 1)
                {
                  ((ILicenseGroupTypeBase) componentLicenseGroupType).LicenseGroupTypeKey = licenseGroupTypeKey;
                  result = ((IComponent) componentLicenseGroupType).LoadByKey();
                }
              }
              IEnumerator enumerator1 = ((IEnumerable) current.Cells).GetEnumerator();
              while (result.IsSuccess && enumerator1.MoveNext())
                result = ((IComponent) componentLicenseGroupType).SetProperty(((GridState.GridCell) enumerator1.Current).Column.Bind, ((GridState.GridCell) enumerator1.Current).Value);
              // Validation runs even when copying the cells failed. Either failure skips the save
              // for the row.
              result1 = this.ValidateContractorLicenseType(componentLicenseGroupType);
              if (result.IsSuccess && result1.IsSuccess && !result1.IsNoDataFound)
              {
                ((ILicenseGroupBase) ((ILicenseGroupTypeBase) componentLicenseGroupType).LicenseGroup).LicenseGroupKey = ((ILicenseGroupBase) byId1).LicenseGroupKey;
                result = ((IComponent) componentLicenseGroupType).BeginTransaction();
                if (result.IsSuccess)
                {
                  if (bAdd)
                  {
                    result = ((IComponent) componentLicenseGroupType).Add();
                  }
                  else
                  {
                    result = ((IComponent) componentLicenseGroupType).Update();
                  }
                  if (result.IsSuccess)
                  {
                    result = ((IComponent) componentLicenseGroupType).CommitTransaction();
                    if (result.IsSuccess)
                    {
                      if (bAdd)
                        result = ((IComponentCollection) ((ILicenseGroupBase) byId1).LicenseGroupTypes).Add((IComponent) componentLicenseGroupType);
                      else
                          result = ((IComponent)byId1).LoadByKey();
                      grid.AcceptEdits();
                      grid.Refresh(true);
                    }
                  }
                  else
                    result += ((IComponent) componentLicenseGroupType).RollBackTransaction();
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        this.OpenErrorBox(ex);
        return result;
      }
      return result;
    }

    /// <summary>
    /// Adds a "Required Licenses" child node under nodeID, and only for users holding
    /// ViewProfLicenseAccessID. Process state key 1 means the application type level and builds an
    /// LCAT_ key from nodeID minus its first four characters. Any other key builds
    /// PSL_&lt;type&gt;@&lt;state&gt;, for example PSL_12@7.
    /// </summary>
    private Result AddContractorLicenseNode(int dApTypeKey, int dProcStateKey, string nodeID)
    {
      Result result = Result.Success;
      try
      {
        if (base.CurrentUser.HasAccess(ViewProfLicenseAccessID))
        {
          if (dProcStateKey == 1)
          {
            TreeNodeWeb treeNodeWeb = new TreeNodeWeb("LCAT_" + nodeID.Substring(4), "Required Licenses");
            treeNodeWeb.IconUrl = "none";
            this.Page.AddCommand((Command) new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, treeNodeWeb, true));
            this.Page.AddCommand((Command) new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "LCAT_" + nodeID.Substring(4)));
          }
          else
          {
            string nodeKey = "PSL_" + dApTypeKey.ToString() + "@" + dProcStateKey.ToString();
            TreeNodeWeb treeNodeWeb = new TreeNodeWeb(nodeKey, "Required Licenses");
            treeNodeWeb.IconUrl = "none";
            this.Page.AddCommand((Command) new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, treeNodeWeb, true));
            this.Page.AddCommand((Command) new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, nodeKey));
          }
        }
        return result;
      }
      catch (Exception ex)
      {
        this.OpenErrorBox(ex);
        return result;
      }
    }

    /// <summary>
    /// Shows the licence grid for a tree node. PSL_ nodes filter by application type and process
    /// state, LCAT_ nodes by application type only. Any other id shows the application types grid.
    /// bHandled is always set true.
    /// </summary>
    private void LoadContractorLicensesGrid(string nodeID, bool bSwapView, out bool bHandled)
    {
      bHandled = true;
      try
      {
        if (nodeID.StartsWith("PSL_"))
        {
          ILicenseGroupCollection byId2 = (ILicenseGroupCollection) this.CompList.GetByID("LicenseGroups");
          if (byId2 != null)
            ((IReadOnlyComponent) byId2).Clear();
          else
          {
            byId2 = (ILicenseGroupCollection) ServerApplication.NewComponent("Welririx.CDR.Use.LicenseGroupCollection", (IComponent) null, this.CurrentUser);
            this.CompList.Add((IComponent) byId2, "LicenseGroups");
          }
          if (byId2 != null)
          {
            this.SaveStateValue("PROCESSSTATE", (object) "Licenses");
            ((ILicenseGroupCollectionBase) byId2).ApplicationType = int.Parse(nodeID.Substring(4, nodeID.LastIndexOf("@") - 4));
            // The state follows the '@'; with nothing after it, state 1 is used.
            if (nodeID.LastIndexOf("@") < nodeID.Length - 1)
              ((ILicenseGroupCollectionBase) byId2).AddOnProcessState = int.Parse(nodeID.Substring(nodeID.LastIndexOf("@") + 1));
            else
              ((ILicenseGroupCollectionBase) byId2).AddOnProcessState = 1;
            if (!bSwapView)
            {
                GridState controlValueContaining = (GridState)this.GetControlValueContaining("gContractorLicenseGrid");
              if (controlValueContaining != null)
                controlValueContaining.Refresh(true);
            }
            ((IReadOnlyComponent) byId2).Load();
            if (bSwapView)
            {
              CmdSwapView cmdSwapView;
              this.SwapView("uccTypes", this.PagePath + "/UseContractorLicensesGrid.ascx", out cmdSwapView);
            }
          }
          else
            this.OpenMessageBox("Failed to create LicenseGroupCollection component.");
        }
        else if (nodeID.StartsWith("LCAT_"))
        {
          ILicenseGroupCollection byId2 = (ILicenseGroupCollection) this.CompList.GetByID("LicenseGroups");
          if (byId2 != null)
            ((IReadOnlyComponent) byId2).Clear();
          else
          {
            byId2 = (ILicenseGroupCollection) ServerApplication.NewComponent("Welririx.CDR.Use.LicenseGroupCollection", (IComponent) null, this.CurrentUser);
            this.CompList.Add((IComponent) byId2, "LicenseGroups");
          }
          if (byId2 != null)
          {
            this.SaveStateValue("PROCESSSTATE", (object) "Licenses");
            // An LCAT_ id must contain "@AT"; the type is read between "LCAT_" and "@AT". Without
            // "@AT" the Substring length is negative and throws.
            int num = int.Parse(nodeID.Substring(5, nodeID.LastIndexOf("@AT") - 5));
            ((ILicenseGroupCollectionBase) byId2).ApplicationType = num;
            if (!bSwapView)
            {
              GridState controlValueContaining = (GridState) this.GetControlValueContaining("gContractorLicenseGrid");
              if (controlValueContaining != null)
                controlValueContaining.Refresh(true);
            }
            ((IReadOnlyComponent) byId2).Load();
            if (bSwapView)
            {
              CmdSwapView cmdSwapView;
              this.SwapView("uccTypes", this.PagePath + "/UseContractorLicensesGridAddOn.ascx", out cmdSwapView);
            }
          }
          else
            this.OpenMessageBox("Failed to create LicenseGroupCollection component.");
        }
        else
        {
          CmdSwapView cmdSwapView;
          this.SwapView("uccTypes", this.PagePath + "/UseApplicationTypesGrid.ascx", out cmdSwapView);
        }
      }
      catch (Exception ex)
      {
        this.OpenErrorBox(ex);
      }
    }

    /// <summary>
    /// Refuses a licence type already in the group under the same group number. Only the first
    /// added or updated row is checked, and an empty row list throws. A duplicate sets a validation
    /// message and still returns Success.
    /// </summary>
    public Result ValidateContractorLicenseTypes(GridState grid, bool bAddLicense)
    {
      Result result = Result.Success;
      ILicenseGroup byId = (ILicenseGroup) this.CompList.GetByID("LicenseGroup");
      if (byId != null && grid != null)
      {
        string str = "";
        bool flag = false;
        string validationValue = "";
        short num1 = 0;
        if (bAddLicense)
        {
          validationValue = grid.AddedRows[0].Cells["GDColContractorLicenseType"].Value.ToString();
          // The group number cell is unboxed straight to short; a value boxed as any other type
          // throws InvalidCastException.
          num1 = (short) grid.AddedRows[0].Cells["GDColGroupNumber"].Value;
        }
        else
        {
          validationValue = grid.UpdatedRows[0].Cells["GDColContractorLicenseType"].Value.ToString();
          num1 = (short) grid.UpdatedRows[0].Cells["GDColGroupNumber"].Value;
        }
        foreach (ILicenseGroupType licenseGroupType in (IEnumerable) ((ILicenseGroupBase) byId).LicenseGroupTypes)
        {
          if (validationValue == ((IComponentCode) ((ILicenseGroupTypeBase)licenseGroupType).ContractorLicenseType).Code && (int)num1 == (int)((ILicenseGroupTypeBase)licenseGroupType).GroupNumber)
          {
            flag = true;
            ((IComponent) ((ILicenseGroupBase) byId).LicenseGroupTypes).SetDirty();
            str = str + validationValue + " already present for group " + num1.ToString() + ".";
            break;
          }
        }
        if (flag)
        {
          grid.Refresh(true);
          this.SetValidationMessage(this.GetDecoratedName("gLicenseGroupTypes"), str);
        }
        else
          result = this.AddContractorLicense(bAddLicense, grid);
      }
      return result;
    }

    public Result OnContractorLicenseTypeAdd()
    {
      GridState gridState = (GridState) this.GetControlValueContaining("gLicenseGroupTypes");
      return this.ValidateContractorLicenseTypes(gridState, true);
    }

    public Result OnContractorLicenseTypeChange()
    {
      GridState gridState = (GridState) this.GetControlValueContaining("gLicenseGroupTypes");
      return this.ValidateContractorLicenseTypes(gridState, false);
    }

  }
}
