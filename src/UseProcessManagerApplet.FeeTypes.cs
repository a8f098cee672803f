/*
 * Handles the fee type and fee group actions of a process manager applet. It deletes a fee type
 * picked in the "gridFeeTypes" grid, opens the right modal page to add or edit one, checks the
 * submitted form, and writes adds and updates inside named transactions. Objects pass between
 * requests through CompList: the fee type being edited sits under m_FeeType and the application
 * type under m_AppTypeCompId. So OnAddFeeType or OnUpdateFeeType must run before OnSaveFeeType,
 * SaveFeeType or UpdateFeeType can find them. The "CurrentMode" state value tells the save
 * handlers whether this is an add or an update. After each commit the application type's FeeTypes
 * is reloaded and the grid refreshed.
 */
using System;
using Welririx.Core;
using Welririx.Core.AccessControl;

namespace Welririx.CDR.Use
{
    #region Public class UseProcessManagerApplet
    public partial class UseProcessManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
    {
        #region Controls Event Handlers

        #region OnDelete
        /// <summary>
        /// Deletes the fee type whose key is the first entry in the grid's DeletedKeys, and only
        /// when IsFeeTypeInUse gives back an empty reason. The delete is committed before the
        /// access group is handled, so a failure there does not undo the delete. The method returns
        /// the last Result assigned. If the grid state is missing or has no deleted keys, it
        /// returns Success and does nothing.
        /// </summary>
        public Result OnDeleteFeeType()
        {
            // Starts as Success, so any branch that finds nothing to do still reports success.
            Result result = Result.Success;
            // Declared outside the try so the catch block can roll back a transaction on it.
            IFeeType currFeeType = null;
            try
            {
                //***********************************
                // get the ProcessManager state
                //***********************************
                // Important -- must know the Tree Id for the Gridview control on the page
                Welririx.UI.Web.Controls.GridState pmState = (Welririx.UI.Web.Controls.GridState)GetControlValueContaining("gridFeeTypes");

                // A null grid state means nothing is deleted and Success is returned.
                if (pmState != null)
                {
                    // Only DeletedKeys[0] is handled; any further keys in the list are left alone
                    // by this call.
                    if ((pmState.DeletedKeys.Count > 0))
                    {
                        //Get the feetype from the access id
                        currFeeType = (IFeeType)NewComponent("Welririx.CDR.Use.FeeType");

                        if (currFeeType != null)
                        {
                            // The key is unboxed straight to int, so a key of any other type
                            // throws InvalidCastException, which ends in the catch block's error
                            // box.
                            currFeeType.FeeTypeKey = (int)pmState.DeletedKeys[0];
                            result = currFeeType.LoadByKey();
                            // A failed load and a load that returns NoDataFound both lead to the
                            // "UnableToLoadFeeType" message.
                            if ((result.IsSuccess) && (result != Result.NoDataFound))
                            {
                                string strReason = String.Empty;
                                // An empty strReason means the fee type may be deleted; otherwise
                                // the reason is shown to the user. If this call itself fails, no
                                // message appears and its failing result is returned.
                                result = IsFeeTypeInUse(currFeeType.FeeTypeKey, 2, out strReason);
                                if (result.IsSuccess)
                                {
                                    if (strReason.Length == 0)
                                    {
                                        string strAppType = currFeeType.ApplicationType.ApplicationType;
                                        // Builds the "code - description" text used both in the
                                        // access group path and in the sibling check below. For
                                        // example, code "F01" and description "Meter" give "F01 -
                                        // Meter".
                                        string strFeeTypeRef = string.Format("{0} - {1}", currFeeType.FeeLibraryType.FeeCode, currFeeType.FeeLibraryType.FeeDescription);
                                        currFeeType.BeginTransaction();
                                        // The key is copied before Delete and used for every
                                        // comparison that follows.
                                        int feeTypeKey = currFeeType.FeeTypeKey;
                                        result = currFeeType.Delete();
                                        if (result.IsSuccess)
                                        {
                                            //delete corresponding access groups
                                            currFeeType.CommitTransaction();
                                            // Removes the deleted fee type from the cached
                                            // application type so the list in memory matches the
                                            // database. The break comes right after Remove, so
                                            // enumeration does not go on over a changed
                                            // collection.
                                            IApplicationType appType = (IApplicationType)base.CompList.GetByID(m_AppTypeCompId);
                                            if (appType != null)
                                            {
                                                foreach (IFeeType ftype in appType.FeeTypes)
                                                {
                                                    if (ftype.FeeTypeKey == feeTypeKey)
                                                    {
                                                        appType.FeeTypes.Remove(ftype);
                                                        break;
                                                    }
                                                }
                                            }

                                            //Check for other fee types that refer to the same fee library type
                                            //if there are any leave the access groups, if not delete the access groups
                                            bool deleteAccessGroup = true;
                                            // Walks currFeeType.ApplicationType.FeeTypes, not the
                                            // cached list above. Any other fee type with the same
                                            // "code - description" text keeps the access group.
                                            // The deleted key is excluded explicitly in case it
                                            // still appears in this collection.
                                            foreach (IFeeType ftype in currFeeType.ApplicationType.FeeTypes)
                                            {
                                                string strFeeTypeDesc = string.Format("{0} - {1}", ftype.FeeLibraryType.FeeCode, ftype.FeeLibraryType.FeeDescription);
                                                if ((strFeeTypeDesc.CompareTo(strFeeTypeRef) == 0) && (ftype.FeeTypeKey != feeTypeKey))
                                                {
                                                    deleteAccessGroup = false;
                                                }
                                            }
                                            if (deleteAccessGroup)
                                            {
                                                // For application type "Water" and reference "F01 -
                                                // Meter" this gives "CDR/Use/Application
                                                // Types/Water/Fee/F01 - Meter".
                                                string strGrpRef = String.Concat("CDR/Use/Application Types/", strAppType, "/Fee/", strFeeTypeRef);
                                                int groupID = this.CurrentUser.GetGroupId(strGrpRef, ref result);
                                                // GetGroupId returns an id and reports through the
                                                // ref result. Only ids above 1 count as an existing
                                                // group; 0, 1 or a negative id lead to the "no
                                                // access group found" message, shown after the fee
                                                // type is already gone.
                                                if (groupID > 1) // exists
                                                {
                                                    IAccessGroup grp = (IAccessGroup)NewComponent("Welririx.Core.AccessControl.AccessGroup");
                                                    // The group deletion's result replaces result, so
                                                    // the caller sees this outcome rather than the
                                                    // outcome of the fee type delete.
                                                    result = grp.DeleteAccessGrp(groupID);
                                                }
                                                else
                                                {
                                                    string msg = LoadLocalString("FeeTypeDeletedNoAccessGroupFound", new string[] { currFeeType.FeeCode, currFeeType.FeeDescription });
                                                    OpenMessageBox(msg);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // On a failed delete the transaction is rolled back
                                            // and the grid is refreshed, because the key was
                                            // listed as deleted but the fee type still exists.
                                            currFeeType.RollBackTransaction();
                                            pmState.Refresh(true);
                                        }
                                    }
                                    else
                                    {
                                        OpenMessageBox(strReason);
                                        // The grid is refreshed here too, since an in-use fee type
                                        // stays in the database.
                                        pmState.Refresh(true);
                                    }
                                }
                            }
                            else
                            {
                                string msg = LoadLocalString("UnableToLoadFeeType", new string[0]);
                                OpenMessageBox(msg);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Rolls back only when a fee type component was created. result keeps whatever
                // value it held when the exception was thrown.
                if (currFeeType != null) currFeeType.RollBackTransaction();
                OpenErrorBox(ex);
            }

            return result;
        }
        #endregion

        #region OnEdit
        /// <summary>
        /// Prepares the edit of fee type FeeTypeKey and opens the modal page for its kind in
        /// "Update" mode. It stores the key in state and reads the application type key from the
        /// tree's action node. The loaded fee type goes into CompList under m_FeeType, where
        /// OnSaveFeeType and UpdateFeeType read it later.
        /// </summary>
        public Result OnUpdateFeeType(int FeeTypeKey)
        {
            Result res = Result.Success;
            int index = 0;
            // Saved first so UpdateFeeType can recover the key from state when the component's key
            // is 1 or less.
            SaveStateValue(m_FeeTypeKey, FeeTypeKey);
            // Important -- must know the Tree Id for the Tree control on the page
            UI.Web.Controls.TreeSelectionState treeState = GetControlValue(m_PROCESSMANAGER_TREE_ID) as UI.Web.Controls.TreeSelectionState;
            if (treeState != null)
            {
                // Starts empty so the Length check below catches the case where no node id source
                // applies.
                string actionNode = "";
                // Important -- the ID values is dependent on the Id values of the Grid and Tree controls
                UI.Web.Controls.GridState pmState = (UI.Web.Controls.GridState)GetControlValueContaining("gridFeeTypes");
                if (pmState != null)
                {
                    string nodePrefix = "";
                    // The grid's Bind string picks the node prefix. IndexOf(...) > 0 needs the
                    // word to start after the first character, so a Bind that begins with it does
                    // not match. "DepositFee" is tested first, so a Bind containing both
                    // "DepositFee" and "AdditionalDeposit" gets the initial deposit prefix.
                    // Anything else falls through to the regular prefix.
                    if (pmState.Bind.IndexOf("DepositFee") > 0)
                    {
                        nodePrefix = m_INITIALDEPOSITPREFIX;
                    }
                    else if (pmState.Bind.IndexOf("AtCost") > 0)
                    {
                        nodePrefix = m_ATCOSTPREFIX;
                    }
                    else if (pmState.Bind.IndexOf("AdditionalDeposit") > 0)
                    {
                        nodePrefix = m_ADDITIONALDEPOSITPREFIX;
                    }
                    else
                    {
                        nodePrefix = m_REGULARPREFIX;
                    }
                    bool bActionNode = false;
                    // When NodeTypeMatch reports a matching node, the tree's action node id is
                    // used. Otherwise the id saved under "FeeTypeNode" is used. If neither is
                    // there, actionNode stays empty and a fatal result with code 21 is added.
                    res = NodeTypeMatch(treeState, "gridFeeTypes", "gcProcess1", nodePrefix, out bActionNode);
                    if (res.IsSuccess)
                    {
                        if (bActionNode)
                        {
                            actionNode = treeState.ActionNodeId; //fee type on fee type page only
                        }
                        else if (GetStateValue("FeeTypeNode") != null)
                        {
                            actionNode = GetStateValue("FeeTypeNode").ToString(); //fee types on app type page
                        }

                        if (actionNode.Length == 0)
                        {
                            res += new Result(21, ResultSeverity.Fatal, "Invalid Node Selection");
                        }
                        else
                        {
                            try
                            {
                                // RemoveByID before Add keeps a single component under m_FeeType
                                // for the save handlers that run later.
                                IFeeType currFeeType = (IFeeType)ServerApplication.NewComponent("Welririx.CDR.Use.FeeType", null, CurrentUser);
                                CompList.RemoveByID(m_FeeType);
                                CompList.Add(currFeeType, m_FeeType);
                                if (currFeeType != null)
                                {
                                    currFeeType.FeeTypeKey = FeeTypeKey;
                                    res = currFeeType.LoadByKey();
                                    IApplicationType appType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
                                    // If no application type is cached, a new one is created and
                                    // cached so UpdateFeeType can find it under m_AppTypeCompId.
                                    if (appType == null)
                                    {
                                        //This is the case where from the fee types maintenance page is where fee type is being edited
                                        appType = (IApplicationType)NewComponent(ApplicationTypeMoniker);
                                        CompList.Add(appType, m_AppTypeCompId);
                                    }

                                    SaveStateValue("PROCESSSTATE", "Fees");

                                    // Ids ending in "PROCESSSTATE" hold the application type key
                                    // between "*" and "@"; other ids hold it between "_" and "@".
                                    // For "XX_7*12@xPROCESSSTATE", index is 5 and Substring(5, 7 -
                                    // 5) gives "12". A missing "@" makes the length negative, so
                                    // Substring throws and the error box is shown.
                                    if (actionNode.EndsWith("PROCESSSTATE"))
                                    {
                                        index = actionNode.IndexOf("*") + 1;
                                    }
                                    else
                                    {
                                        index = actionNode.IndexOf("_") + 1;
                                    }
                                    // The application type key is set from the node id even when
                                    // LoadByKey failed; the load result is only checked
                                    // afterwards.
                                    appType.ApplicationTypeKey = int.Parse(actionNode.Substring(index,
                                        actionNode.IndexOf("@") - index));

                                    if ((res.IsSuccess) && (res != Result.NoDataFound))
                                    {
                                        // IsMileStone is set here, and UpdateFeeType later uses it
                                        // to reload only the fee types of this process state.
                                        if (actionNode.EndsWith("PROCESSSTATE"))
                                        {
                                            IsMileStone = true;
                                        }
                                        else
                                        {
                                            IsMileStone = false;
                                        }
                                        // Milestone fee type
                                        if (actionNode.StartsWith(m_ATCOSTPREFIX))
                                        {
                                            SaveStateValue("CurrentPage", "UseFeeAtCost.aspx");
                                            SaveStateValue("CurrentMode", "Update");
                                            res = OpenModalWindow(PagePath + "/UseFeeAtCost.aspx", 560, 496, "At Cost Fee Type");
                                        }
                                        if (actionNode.StartsWith(m_ADDITIONALDEPOSITPREFIX))
                                        {
                                            SaveStateValue("CurrentMode", "Update");
                                            SaveStateValue("CurrentPage", "UseFeeAdditionalDeposit.aspx");
                                            res = OpenModalWindow(PagePath + "/UseFeeAdditionalDeposit.aspx", 590, 406, "Additional Deposit Fee Type");
                                        }
                                        if (actionNode.StartsWith(m_INITIALDEPOSITPREFIX))
                                        {
                                            SaveStateValue("CurrentMode", "Update");
                                            SaveStateValue("CurrentPage", "UseFeeInitialDeposit.aspx");
                                            res = OpenModalWindow(PagePath + "/UseFeeInitialDeposit.aspx", 590, 436, "Initial Deposit Fee Type");
                                        }
                                        // Regular fee type - either on process state or app type
                                        if (actionNode.StartsWith(m_REGULARPREFIX))
                                        {
                                            // Both branches open the same page with the same state
                                            // values; only IsMileStone, set above, tells the two
                                            // cases apart.
                                            if (actionNode.EndsWith("PROCESSSTATE"))
                                            {
                                                SaveStateValue("CurrentPage", "UseFeeStandard.aspx");
                                                SaveStateValue("CurrentMode", "Update");
                                                res = OpenModalWindow(PagePath + "/UseFeeStandard.aspx", 590, 386, "Fee Type");
                                            }
                                            else
                                            {
                                                SaveStateValue("CurrentPage", "UseFeeStandard.aspx");
                                                SaveStateValue("CurrentMode", "Update");
                                                res = OpenModalWindow(PagePath + "/UseFeeStandard.aspx", 590, 386, "Fee Type");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Reached when LoadByKey failed or found no row; the fee
                                        // type component stays cached under m_FeeType.
                                        OpenMessageBox("Failed to load the selected fee type");
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                OpenErrorBox(ex);
                            }
                        }
                    }
                }
                else
                {
                    // The fatal result is added only when the grid state is missing. A missing
                    // tree state returns Success and opens nothing.
                    res += new Result(21, ResultSeverity.Fatal, "Invalid Node Selection");
                }
            }
            return res;
        }
        #endregion OnEdit

        #region OnSave
        /// <summary>
        /// Checks the modal fee type form before it closes; the database write happens later in
        /// UpdateFeeType or SaveFeeType. It requires the fee library type to load with the class
        /// GetFeeTypeClass expects, and loads each referenced process state and milestone. In
        /// Update mode it closes with "UpdateFeeType". In Add mode it rejects a fee type that
        /// matches an existing one on application type, process state code and library type, and
        /// otherwise closes with "SaveFeeType".
        /// </summary>
        public Result OnSaveFeeType()
        {
            Result result = Result.Success;
            bool feeClass = false;
            // Stays 1 when no fee type is cached. In that case feeClass also stays false, so
            // nothing below the validation runs.
            int appTypeKey = 1;
            try
            {
                IFeeType ft = (IFeeType)CompList.GetByID(m_FeeType);
                if (ft != null)
                {
                    string sFormulaPath = (string)GetControlValueContaining("ebConditionFormula");
                    // A blank formula path in the form clears the condition formula; a null value
                    // leaves it unchanged.
                    if (sFormulaPath != null)
                    {
                        if (sFormulaPath.Trim().Length == 0)
                            ft.AddOnConditionFormula.Clear();
                    }
                    appTypeKey = ft.ApplicationType.ApplicationTypeKey;
                    Result rst = Result.Success;
                    // The product family is set before LoadByID, so the lookup runs with
                    // ApplicationFeeSchedule set.
                    ft.FeeLibraryType.CDRProductFamily = CDRProductFamily.ApplicationFeeSchedule;
                    rst = ft.FeeLibraryType.LoadByID();
                    if (rst.IsSuccess && !rst.IsNoDataFound)
                    {
                        ApplicationFeeType appFeeType = GetFeeTypeClass();
                        if (appFeeType == ft.FeeLibraryType.FeeClass) 
                            feeClass = true;
                    }

                    // A failed load or a class mismatch puts the message on "ebFeeCode". Because
                    // feeClass is false, CloseModalView is never reached.
                    if (!feeClass)
                    {
                        string message = LoadLocalString("InvalidFeeLibraryTypeMsg", typeof(UseProcessManagerApplet));
                        base.SetValidationMessage("ebFeeCode", message);
                    }

                    // Check that this process state exists
                    if (ft.AddOnProcessState.Code.Trim() != "")
                    {
                        // Each non-blank code is tied to the fee type's application type key
                        // before its LoadByID; blank codes skip the load.
                        ft.AddOnProcessState.ApplicationType.ApplicationTypeKey = appTypeKey;
                        ft.AddOnProcessState.LoadByID();
                    }

                    // Check that the additional deposit milestone exists
                    if (ft.AdditionalDepositMilestone.Code.Trim() != "")
                    {
                        ft.AdditionalDepositMilestone.ApplicationType.ApplicationTypeKey = appTypeKey;
                        ft.AdditionalDepositMilestone.LoadByID();
                    }

                    // Check that the pay fee milestone exists
                    if (ft.PayFeeMilestone.Code.Trim() != "")
                    {
                        ft.PayFeeMilestone.ApplicationType.ApplicationTypeKey = appTypeKey;
                        ft.PayFeeMilestone.LoadByID();
                    }

                    if (ft.InitialDepositFeeLibraryType.FeeDescription.Trim() != "")
                    {
                        // Loaded only when the initial deposit description is not blank.
                        ft.InitialDepositFeeLibraryType.LoadByID();
                    }
                }

                // ValidatePageControls runs only when feeClass is true, because && stops at the
                // first false. ft cannot be null past this point, since feeClass only becomes true
                // inside the ft != null block.
                if (feeClass && ValidatePageControls())
                {
                    string CurrentMode = (string)GetStateValue("CurrentMode");
                    // Updates stop here; only adds get the duplicate check.
                    if (CurrentMode == "Update")
                    {
                        return CloseModalView("UpdateFeeType");
                    }
                    string desc = (string)GetControlValue("ebFeeDescription");
                    // Trim is called on the control values directly, so a missing control throws
                    // NullReferenceException and ends in the error box.
                    desc = desc.Trim();
                    string processState = (string)GetControlValue("ebProcessState");
                    processState = processState.Trim();
                    // This probe component carries the application type key, the process state
                    // code and ft's library fee type key. If LoadByID finds a matching row, the
                    // fee type already exists.
                    IFeeType newFeeType = (IFeeType)ServerApplication.NewComponent("Welririx.CDR.Use.FeeType", null, CurrentUser);
                    if (newFeeType != null)
                    {
                        newFeeType.ApplicationType.ApplicationTypeKey = appTypeKey;
                        newFeeType.AddOnProcessState.Code = processState;
                        newFeeType.AddOnProcessState.ApplicationType.ApplicationTypeKey = appTypeKey;
                        newFeeType.FeeLibraryType.FeeTypeKey = ft.FeeLibraryType.FeeTypeKey;

                        result = newFeeType.LoadByID();
                        // Returning here skips CloseModalView. A NoDataFound result falls through
                        // to the close.
                        if (result.IsSuccess && result != Result.NoDataFound)
                        {
                            OpenMessageBox("Fee Type " + desc + " already exists.");
                            return result;
                        }
                    }

                    result = CloseModalView("SaveFeeType");
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Follows the same pattern for fee groups. Update mode closes with "UpdateFeeGroup". Add
        /// mode looks up a group by the trimmed "ebFeeGroup" code and returns without closing if
        /// one is found.
        /// </summary>
        public Result OnSaveFeeGroup()
        {
            Result result = Result.Success;

            try
            {
                string CurrentMode = (string)GetStateValue("CurrentMode");
                if (CurrentMode == "Update")
                {
                    return CloseModalView("UpdateFeeGroup");
                }
                string desc = (string)GetControlValue("ebFeeGroup");
                desc = desc.Trim();

                IFeeGroup newFeeGroup = (IFeeGroup)ServerApplication.NewComponent("Welririx.CDR.Use.FeeGroup", null, CurrentUser);
                if (newFeeGroup != null)
                {
                    newFeeGroup.Code = desc;

                    result = newFeeGroup.LoadByID();
                    // Only a success that is not NoDataFound counts as a duplicate; a failed
                    // lookup also goes on to close with "SaveFeeGroup".
                    if (result.IsSuccess && result != Result.NoDataFound)
                    {
                        OpenMessageBox("Fee Group " + desc + " already exists.");
                        return result;
                    }
                }
                result = CloseModalView("SaveFeeGroup");
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return result;
        }





        /// <summary>
        /// Writes the fee type cached under m_FeeType to the database in the "UpdateFeeType"
        /// transaction. The access group update runs in the same transaction. After the commit it
        /// reloads the cached application type's FeeTypes and refreshes the grid. It relies on
        /// OnUpdateFeeType having cached both components.
        /// </summary>
        public Result UpdateFeeType()
        {
            Result result = Result.Success;
            IFeeType ft = (IFeeType)CompList.GetByID(m_FeeType);
            try
            {
                if (ft != null)
                {
                    // A key of 1 or less counts as unset, so the key stored by OnUpdateFeeType is
                    // used. A missing or non-numeric state value throws and reaches the catch
                    // block.
                    if (ft.FeeTypeKey <= 1)
                    {
                        ft.FeeTypeKey = int.Parse(GetStateValue(m_FeeTypeKey).ToString());
                    }
                    // An empty formula name, or one that is exactly a single space, clears the
                    // formula; longer whitespace is kept.
                    if ((ft.AddOnConditionFormula.HandlerDisplayName.Length == 0) ||
                        (ft.AddOnConditionFormula.HandlerDisplayName.CompareTo(" ") == 0))
                    {
                        ft.AddOnConditionFormula.Clear();
                    }
                    if ((ft.AddOnProcessState.Code.Length == 0) ||
                        (ft.AddOnProcessState.Code.CompareTo(" ") == 0))
                    {
                        ft.AddOnProcessState.Clear();
                    }
                    else if (ft.AddOnProcessState.Code.Length > 0)
                    {
                        // A non-blank process state code is tied to the fee type's application
                        // type; that application type is loaded by key and then the process state
                        // itself is loaded.
                        ft.AddOnProcessState.ApplicationType.ApplicationTypeKey = ft.ApplicationType.ApplicationTypeKey;
                        ft.AddOnProcessState.ApplicationType.LoadByKey();
                        ft.AddOnProcessState.Load(); // not bugcheck
                    }

                    ft.ProcessCollectionsRecursively = true;

                    // The transaction begins before UpdateFeeTypeAccessGroup, so the access group
                    // change and Update commit or roll back together.
                    ft.BeginTransaction("UpdateFeeType");
                    result += UpdateFeeTypeAccessGroup(ref ft);
                    if (result.IsSuccess)
                    {
                        result += ft.Update();

                        if (result.IsSuccess)
                        {
                            // Assigning the commit's result replaces the results added up by +=
                            // above.
                            result = ft.CommitTransaction("UpdateFeeType");
                            if (result.IsSuccess)
                            {
                                IApplicationType appType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
                                // Cleared, then reloaded filtered by application type key, and by
                                // process state key as well when IsMileStone is set. The
                                // application type is read from CompList without a null check.
                                appType.FeeTypes.Clear();
                                appType.FeeTypes.ApplicationType = ft.ApplicationType.ApplicationTypeKey;
                                if (IsMileStone)
                                {
                                    appType.FeeTypes.AddOnProcessState = ft.AddOnProcessState.ProcessStateKey;
                                }
                                result += appType.FeeTypes.Load();
                                // Refresh the grid
                                UI.Web.Controls.GridState pmState = (UI.Web.Controls.GridState)GetControlValueContaining("gridFeeTypes");
                                if (pmState != null)
                                {
                                    pmState.Refresh(true);
                                }
                            }
                        }
                        else
                        {
                            ft.RollBackTransaction("UpdateFeeType");
                        }
                    }
                    else
                    {
                        ft.RollBackTransaction("UpdateFeeType");
                        OpenMessageBox("Failed to update the fee type");
                    }
                }
                // Runs whether or not ft existed and whatever the outcome of the update, returning
                // CurrentPage to the tree page.
                SaveStateValue("CurrentPage", "UseFeeScheduleTree.aspx");
            }
            catch (Exception ex)
            {
                // The rollback's result is added to result before the error box is shown.
                result += ft.RollBackTransaction("UpdateFeeType");
                OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Replaces a tree node with one whose context menu offers edit and delete, then marks it
        /// as having no child nodes.
        /// </summary>
        private void ReplaceNodeFeeTypeTreeCommands(string sNodeId, string strGroup, string strFeeTypeDesc, int nFeeTypeKey)
        {
            string sNodeID = nFeeTypeKey.ToString();

            // get the TreeWeb control for the Fee Type Node
            Welririx.UI.Web.Controls.TreeNodeWeb tn;
            tn = new Welririx.UI.Web.Controls.TreeNodeWeb(sNodeId, strFeeTypeDesc);
            tn.IconUrl = "none";
            Welririx.UI.Web.Controls.MenuCommand mc;
            mc = new Welririx.UI.Web.Controls.MenuCommand(EditFeeTypeDisplayText, EditFeeTypeHandler);
            mc.ViewAccessId = EditFeeTypeAccessID;
            tn.ContextMenu.Add(mc);
            mc = new Welririx.UI.Web.Controls.MenuCommand(DeleteFeeTypeDisplayText, DeleteFeeTypeHandler);
            mc.ViewAccessId = DeleteFeeTypeAccessID;
            tn.ContextMenu.Add(mc);
            // Both commands target the same tree and node id: first the node is replaced, then it
            // is marked as having no more child nodes.
            Page.AddCommand(
                new Welririx.UI.Web.Controls.CmdTreeReplaceNode(m_PROCESSMANAGER_TREE_ID, sNodeId, tn));
            Page.AddCommand(
                new Welririx.UI.Web.Controls.CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, sNodeId));
        }

        /// <summary>
        /// Caches a fresh fee type under m_FeeType and opens the standard fee type page in Add
        /// mode. It creates and caches an application type when none is stored. The tree's action
        /// node id decides the case: an "AF_" node is an application-level fee, and any other node
        /// adds the fee under a process state.
        /// </summary>
        public Result OnAddFeeType()
        {
            Result result = Result.Success;
            try
            {
                Welririx.UI.Web.Controls.TreeSelectionState TreeState = GetControlValue(m_PROCESSMANAGER_TREE_ID) as Welririx.UI.Web.Controls.TreeSelectionState;
                if (TreeState != null)
                {
                    IApplicationType appType = (IApplicationType)base.CompList.GetByID(m_AppTypeCompId);
                    if (appType == null)
                    {
                        //This is the case where from the Fee types maintenance screen we are adding a new fee type
                        appType = (IApplicationType)NewComponent(ApplicationTypeMoniker);
                        CompList.Add(appType, m_AppTypeCompId);
                    }
                    // For "AF_12@x", IndexOf("@") is 5, so Substring(3, 5 - 3) gives "12" as the
                    // application type key.
                    if (TreeState.ActionNodeId.StartsWith("AF_"))
                    {
                        //Called from application fee types maintenance page
                        appType.ApplicationTypeKey = int.Parse(TreeState.ActionNodeId.Substring(3,
                            TreeState.ActionNodeId.IndexOf("@") - 3));
                        IFeeType currFeeType = (IFeeType)NewComponent("Welririx.CDR.Use.FeeType");
                        CompList.RemoveByID(m_FeeType);
                        CompList.Add(currFeeType, m_FeeType);
                        currFeeType.ApplicationType.ApplicationTypeKey = int.Parse(TreeState.ActionNodeId.Substring(3,
                            TreeState.ActionNodeId.IndexOf("@") - 3));

                        SaveStateValue("PROCESSSTATE", "Fees");

                        // IsMileStone false makes SaveFeeType reload the fee types by application
                        // type only.
                        IsMileStone = false;
                        SaveStateValue("CurrentPage", "UseFeeStandard.aspx");
                        SaveStateValue("CurrentMode", "Add");
                        result = OpenModalWindow(PagePath + "/UseFeeStandard.aspx", 590, 386, "Fee Type");
                    }
                    else
                    {
                        // For "XX_7*12@x", the process state key is Substring(3, 4 - 3) = "7".
                        // index is 5 and the application type key is Substring(5, 7 - 5) = "12". A
                        // missing "*" or "@" makes Substring throw, which leads to the error box.
                        int index = TreeState.ActionNodeId.IndexOf("*") + 1;
                        int procstateKey = int.Parse(TreeState.ActionNodeId.Substring(3,
                            TreeState.ActionNodeId.IndexOf("*") - 3));
                        int appTypeKey = int.Parse(TreeState.ActionNodeId.Substring(index,
                            TreeState.ActionNodeId.IndexOf("@") - index));
                        appType.ApplicationTypeKey = appTypeKey;
                        appType.FeeTypes.ApplicationType = appTypeKey;
                        appType.FeeTypes.AddOnProcessState = procstateKey;
                        // This load's result is replaced by the LoadByKey result below.
                        result = appType.FeeTypes.Load();

                        IFeeType currFeeType = (IFeeType)NewComponent("Welririx.CDR.Use.FeeType");
                        CompList.RemoveByID(m_FeeType);
                        CompList.Add(currFeeType, m_FeeType);
                        currFeeType.Clear();
                        currFeeType.AddOnProcessState.ProcessStateKey = procstateKey;
                        currFeeType.ApplicationType.ApplicationTypeKey = appTypeKey;
                        // Key 1 falls in the range UpdateFeeType treats as unset (<= 1);
                        // SaveFeeType inserts with Add, not Update.
                        currFeeType.FeeTypeKey = 1;
                        currFeeType.FeeLibraryType.CDRProductFamily = CDRProductFamily.ApplicationFeeSchedule;
                        // The modal opens only if the process state loads. IsMileStone true then
                        // makes SaveFeeType reload fee types for this process state only.
                        result = currFeeType.AddOnProcessState.LoadByKey();
                        if (result.IsSuccess)
                        {
                            IsMileStone = true;
                            SaveStateValue("PROCESSSTATE", "Fees");
                            SaveStateValue("CurrentPage", "UseFeeStandard.aspx");
                            SaveStateValue("CurrentMode", "Add");
                            result = OpenModalWindow(PagePath + "/UseFeeStandard.aspx", 590, 386, "Fee Type");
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
        /// Inserts the fee type cached under m_FeeType for the cached application type, inside the
        /// "SaveFeeType" transaction. After the commit it reloads FeeTypes, refreshes the grid and
        /// sets IsClean. If either cached component is missing, it returns Success and writes
        /// nothing.
        /// </summary>
        public Result SaveFeeType()
        {
            Result result = Result.Success;
            IFeeType currFeeType = null;
            try
            {
                IApplicationType appType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
                if (appType != null)
                {
                    currFeeType = (IFeeType)CompList.GetByID(m_FeeType);
                    if (currFeeType != null)
                    {
                        // The application type key comes from the cached application type and
                        // overrides any key already on the fee type.
                        currFeeType.ApplicationType.ApplicationTypeKey = appType.ApplicationTypeKey;
                        // A code that is empty or exactly one space clears the process state; any
                        // other code gets it loaded under this application type.
                        if ((currFeeType.AddOnProcessState.Code.Length == 0) ||
                            (currFeeType.AddOnProcessState.Code.CompareTo(" ") == 0))
                        {
                            currFeeType.AddOnProcessState.Clear();
                        }
                        else
                        {
                            currFeeType.AddOnProcessState.ApplicationType.ApplicationTypeKey = appType.ApplicationTypeKey;
                            currFeeType.AddOnProcessState.ApplicationType.LoadByKey();
                            currFeeType.AddOnProcessState.Load(); // not bugcheck
                        }
                        currFeeType.ProcessCollectionsRecursively = true;
                        if ((currFeeType.AddOnConditionFormula.HandlerDisplayName.Length == 0) ||
                            (currFeeType.AddOnConditionFormula.HandlerDisplayName.CompareTo(" ") == 0))
                        {
                            // A formula name that is empty or exactly one space clears the formula
                            // before the insert.
                            currFeeType.AddOnConditionFormula.Clear();
                        }

                        currFeeType.BeginTransaction("SaveFeeType");
                        result = currFeeType.Add();

                        if (result.IsSuccess)
                        {
                            // The access group is created only after Add succeeds and inside the
                            // same transaction, so a failure here rolls back the insert as well.
                            result += CreateFeeTypeAccessGroup(ref currFeeType);
                            if (result.IsSuccess)
                            {
                                result += currFeeType.CommitTransaction("SaveFeeType");
                                if (result.IsSuccess)
                                {
                                    appType.FeeTypes.Clear();
                                    appType.FeeTypes.ApplicationType = currFeeType.ApplicationType.ApplicationTypeKey;
                                    if (IsMileStone)
                                    {
                                        appType.FeeTypes.AddOnProcessState = currFeeType.AddOnProcessState.ProcessStateKey;
                                    }
                                    // The reload result replaces result, so a failed reload is
                                    // reported even though the insert was committed.
                                    result = appType.FeeTypes.Load();
                                    // Refresh the grid
                                    UI.Web.Controls.GridState pmState = (UI.Web.Controls.GridState)GetControlValueContaining("gridFeeTypes");
                                    if (pmState != null)
                                    {
                                        pmState.Refresh(true);
                                    }
                                    // IsClean becomes true only after a successful commit.
                                    IsClean = true;//Changes made are saved to Db and commited
                                }
                            }
                            else
                            {
                                currFeeType.RollBackTransaction("SaveFeeType");
                            }
                        }
                        else
                        {
                            currFeeType.RollBackTransaction("SaveFeeType");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On an exception, rolls back only if a fee type was fetched from CompList.
                if (currFeeType != null) currFeeType.RollBackTransaction("SaveFeeType");
                OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Swaps any cached fee group under m_FeeGroup for a new component and opens the fee group
        /// page in Add mode; OnSaveFeeGroup then checks for a duplicate code. The modal opens even
        /// if NewComponent returned null.
        /// </summary>
        public Result OnAddFeeGroup()
        {
            Result result = Result.Success;

            try
            {
                IFeeGroup oldFeeGroup = (IFeeGroup)(CompList.GetByID(m_FeeGroup));
                if (oldFeeGroup != null)
                {
                    CompList.Remove(oldFeeGroup, m_FeeGroup);
                }

                IFeeGroup newFeeGroup = (IFeeGroup)ServerApplication.NewComponent("Welririx.CDR.Use.FeeGroup", null, this.CurrentUser);
                if (newFeeGroup != null)
                {
                    CompList.Add(newFeeGroup, m_FeeGroup);
                }

                SaveStateValue("CurrentPage", "UseFeeGroup.aspx");
                SaveStateValue("CurrentMode", "Add");
                result = OpenModalWindow(PagePath + "/UseFeeGroup.aspx", 800, 636, "Fee Group");
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return result;
        }
        #endregion OnSave

        #endregion Controls Event Handlers
    }
    #endregion UseProcessManagerApplet
}
