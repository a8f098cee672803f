/*
 * Handles the milestone (process state) part of a process manager tree: it adds constraint and
 * status code child nodes, opens modal pages to add and edit process states and their status
 * checks, and saves or deletes them in transactions. A process state component and a status check
 * component are cached in CompList under m_UseProcessState and m_UseProcessStateStatusCheck. The
 * open handlers prepare the cached component, the modal page edits it, and the save handlers
 * validate it and close the modal with the name of the parent handler to run, such as
 * AddProcessState, UpdateProcessState or OnUseProcessStateRefreshGrid. The state values
 * CurrentMode and CurrentStatusCheckMode carry "Add" or "Update" from the opening handler to the
 * matching save handler. Key 1 serves as the empty placeholder, and many checks here skip keys of
 * 1 or below.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using CDRCommonApplet;

namespace Welririx.CDR.Use
{
    public partial class UseProcessManagerApplet : CDRProcessManagerAppletBase
    {
        #region Methods
        // Shows the constraints collection component node
        private Result AddConstraintsNode(int dApTypeKey, int dProcStateKey, string nodeID)
        {
            Result result = Result.Success;

            try
            {
                // Nothing is added unless the user holds access right 29438, and the method still
                // returns Success in that case.
                if (CurrentUser.HasAccess(29438))
                {
                    // A process state key of 1 is handled as the placeholder: the node id is the
                    // parent node id without its four-character prefix, so a parent "IPS_7@PS"
                    // gives "CSCAT_7@PS".
                    if (dProcStateKey == 1)
                    {
                        TreeNodeWeb node = new TreeNodeWeb("CSCAT_" + nodeID.Substring(4), m_ConstriantsCollCompId);
                        node.IconUrl = "none";
                        Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, node, true));
                        // The same id string must be used both for the added node and for
                        // CmdNoMoreTreeNodes.
                        Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "CSCAT_" + nodeID.Substring(4)));
                    }
                    else
                    {
                        // Otherwise the id carries both keys, so type 7 and state 42 give
                        // "PSCS_7@42".
                        string nodeKey = "PSCS_" + dApTypeKey.ToString() + "@" + dProcStateKey.ToString();
                        TreeNodeWeb node = new TreeNodeWeb(nodeKey, m_ConstriantsCollCompId);
                        node.IconUrl = "none";
                        Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, node, true));
                        Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, nodeKey));
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                // Any exception, such as a nodeID shorter than four characters, is shown in an
                // error box and the method still returns Success.
                OpenErrorBox(e);
                return result;
            }
        }

        // Shows the Status Code collection component node
        private Result AddStatusCodeNode(int dApTypeKey, string nodeID)
        {
            Result result = Result.Success;

            try
            {
                // Same pattern as the constraints node, but it needs access right 17105 and passes
                // a fixed "Status Codes" text, so "IPS_7@PS" yields "CSAT_7@PS".
                if (CurrentUser.HasAccess(17105))
                {
                    TreeNodeWeb node = new TreeNodeWeb("CSAT_" + nodeID.Substring(4), "Status Codes");
                    node.IconUrl = "none";
                    Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, node, true));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "CSAT_" + nodeID.Substring(4)));
                }

                return result;
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
                return result;
            }
        }

        // Loads the Status Check grid for a Process State if the Constraints node is selected for a Process State.
        private Result LoadStatusChecksForProcessState(string sProcessState, out bool bHandled)
        {
            Result result = Result.Success;

            // bHandled is set to true on every path, even when no grid is swapped in.
            bHandled = true;
            // The cached process state is cleared and reused if present. Otherwise a new one is
            // created and registered under m_UseProcessState, so later handlers on this page find
            // the same instance.
            IApplicationProcessState useProcessState = (IApplicationProcessState)CompList.GetByID(m_UseProcessState);
            if (useProcessState != null)
                useProcessState.Clear();
            else
            {
                useProcessState = (IApplicationProcessState)ServerApplication.NewComponent(ProcessStateMoniker, null, CurrentUser);
                CompList.Add(useProcessState, m_UseProcessState);
            }

            if (useProcessState != null)
            {
                int iProcessStateKey = 1;
                // Only ids with the "PSSTACHK_" prefix carry a key, so "PSSTACHK_15" gives 15. Any
                // other id keeps the placeholder 1 and nothing is loaded. int.Parse throws on a
                // non-numeric suffix, and nothing here catches it.
                if (sProcessState.StartsWith("PSSTACHK_"))
                    iProcessStateKey = int.Parse(sProcessState.Substring(9));
                if (iProcessStateKey != 1)
                {
                    useProcessState.ProcessStateKey = iProcessStateKey;
                    result = useProcessState.LoadByKey();
                    if (result.IsSuccess)
                    {
                        CmdSwapView cmdSwapViewTypes;
                        // The status check tab replaces the "uccTypes" view only after the state
                        // loads successfully.
                        SwapView("uccTypes", PagePath + "/UseProcessManagerTabStatusCheck.ascx", out cmdSwapViewTypes);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Prepares the cached process state for a new milestone and opens the add page.
        /// OnProcessStateSave later closes that page with "AddProcessState".
        /// </summary>
        public Result OnCreateProcessState()
        {
            Result result = Result.Success;

            TreeSelectionState treeSel = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
            if (treeSel == null)
            {
                return result;
            }
            String key = treeSel.ActionNodeId;

            try
            {
                IApplicationProcessState useProcessState = (IApplicationProcessState)CompList.GetByID(m_UseProcessState);
                if (useProcessState != null)
                    useProcessState.Clear();
                else
                {
                    useProcessState = (IApplicationProcessState)ServerApplication.NewComponent(ProcessStateMoniker, null, CurrentUser);
                    CompList.Add(useProcessState, m_UseProcessState);
                }
                // The application type key is the text between the four-character prefix and the
                // first '@', so "IPS_12@PS" gives 12. An id without '@' makes the length negative,
                // Substring throws, and the catch shows an error box.
                useProcessState.ApplicationType.ApplicationTypeKey = Int32.Parse(key.Substring(4, key.IndexOf("@") - 4));

                // CurrentPage and CurrentMode are saved before opening, so the modal page and
                // OnProcessStateSave know an add is in progress.
                SaveStateValue("CurrentPage", "UseProcessManagerProcessState.aspx");
                SaveStateValue("CurrentMode", "Add");
                result = OpenModalWindow(PagePath + "/UseProcessManagerProcessState.aspx", 800, 616, "Milestone");
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return result;
        }

        /// <summary>
        /// Loads the process state named by the action node into the cached component and opens the
        /// same page in Update mode.
        /// </summary>
        public Result OnEditProcessState()
        {
            Result result = Result.Success;

            try
            {
                TreeSelectionState treeSel = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (treeSel == null)
                {
                    return result;
                }
                String key = treeSel.ActionNodeId;

                IApplicationProcessState useProcessState = (IApplicationProcessState)CompList.GetByID(m_UseProcessState);
                // If no process state is cached, for example after OnProcessStateCancel cleared
                // CompList, nothing happens and Success is returned.
                if (useProcessState != null)
                {
                    // The text after the first '@' is the process state key, so "X_7@42" loads
                    // state 42. An id without '@' throws on str[1], and the catch reports it.
                    string[] str = key.Split('@');
                    useProcessState.Clear();
                    useProcessState.ProcessStateKey = Int32.Parse(str[1]);
                    result = useProcessState.LoadByKey();
                    // The load result must be a success other than NoDataFound before the page
                    // opens. Any other result shows the failure message.
                    if (result.IsSuccess && result != Result.NoDataFound)
                    {
                        if (result.IsSuccess)
                        {
                            SaveStateValue("CurrentPage", "UseProcessManagerProcessState.aspx");
                            SaveStateValue("CurrentMode", "Update");
                            result = OpenModalWindow(PagePath + "/UseProcessManagerProcessState.aspx", 800, 616, "Milestone");
                        }
                    }
                    else
                        OpenMessageBox("Failed to load the selected process state");
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return result;
        }

        /// <summary>
        /// Deletes the process state named by the action node through a fresh component, so the
        /// cached one used by the edit pages is left untouched.
        /// </summary>
        public Result OnDeleteProcessState()
        {
            Result result = Result.Success;
            try
            {
                TreeSelectionState treeSel = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (treeSel == null)
                {
                    return result;
                }
                String key = treeSel.ActionNodeId;

                IApplicationProcessState useProcessState = (IApplicationProcessState)ServerApplication.NewComponent(ProcessStateMoniker, null, CurrentUser);
                if (useProcessState != null)
                {
                    string[] str = key.Split('@');
                    useProcessState.ProcessStateKey = Int32.Parse(str[1]);
                    result = useProcessState.LoadByKey();
                    if (result.IsSuccess && result != Result.NoDataFound)
                    {
                        // The delete runs inside a transaction, and the tree node is removed only
                        // after the commit.
                        useProcessState.BeginTransaction();
                        result = useProcessState.Delete();
                        if (result.IsSuccess)
                        {
                            useProcessState.CommitTransaction();

                            Page.AddCommand(new CmdTreeDeleteNode(m_PROCESSMANAGER_TREE_ID, key));
                        }
                        else
                        {
                            useProcessState.RollBackTransaction();
                            // A state still used as a default next state gets its own message. The
                            // result is then reset to Success, so only the message reports the
                            // failure.
                            if (result.Code == ApplicationProcessState.DefaultNextStateInUse)
                            {
                                OpenMessageBox("Milestone is being used as a default milestone.");
                                result = Result.Success;
                            }
                            else
                                OpenMessageBox("Failed to delete the selected milestone.");
                        }
                    }
                    else
                        OpenMessageBox("Process state not found.");
                }
            }
            catch (Exception e)
            {
                if (e is ResultException)
                {
                    ResultException re = (ResultException)e;
                    // A ResultException becomes the in-use message only when the result code is
                    // ReferencedByOthers and the message also contains the database
                    // reference-constraint text. Anything else goes to the generic error box.
                    if (re.Result.Code == ApplicationProcessState.ReferencedByOthers && e.Message.IndexOf("DELETE statement conflicted with COLUMN REFERENCE constraint") != -1)
                    {
                        OpenMessageBox("Unable to delete the process state becuase the process state is in use by other records.");
                    }
                    else
                        OpenErrorBox(e);
                }
                else
                    OpenErrorBox(e);
            }
            return result;
        }

        /// <summary>
        /// Clears every component cached in CompList, not only the process state, before closing
        /// the view.
        /// </summary>
        public Result OnProcessStateCancel()
        {
            CompList.Clear();
            return CloseView();
        }

        /// <summary>
        /// Returns false when the Initial or Completed box is ticked but another state of the same
        /// application type already has that flag. A fresh application type is loaded with its
        /// collections so ApplicationProcessStates is filled. Keys are compared so the state being
        /// edited never conflicts with itself: editing state 5, already initial, passes, but
        /// ticking Initial on state 6 fails. The first conflict shows a message and stops the loop.
        /// </summary>
        bool CheckProcessStateFlags()
        {
            bool result = true;

            IApplicationProcessState useProcessState = (IApplicationProcessState)CompList.GetByID(m_UseProcessState);
            if (useProcessState != null)
            {
                // Both checkbox values are unboxed to bool, so a missing control value throws here
                // and is caught by OnProcessStateSave.
                bool bInitial = (bool)GetControlValue("cbInitialProcessState");
                bool bComplete = (bool)GetControlValue("cbCompletedProcessState");

                int iApplicationTypeKey = useProcessState.ApplicationType.ApplicationTypeKey;
                IApplicationType applicationType = ServerApplication.NewComponent(ApplicationTypeMoniker, null, CurrentUser) as IApplicationType;
                if (applicationType != null)
                {
                    Welririx.Core.Result res = Welririx.Core.Result.Success;
                    applicationType.ApplicationTypeKey = iApplicationTypeKey;
                    applicationType.ProcessCollectionsRecursively = true;
                    res = applicationType.LoadByKey();
                    // When the application type has no data, no state is checked and true is
                    // returned.
                    if (!res.IsNoDataFound)
                    {
                        foreach (IApplicationProcessState processState in applicationType.ApplicationProcessStates)
                        {
                            if (processState.IsCompletedProcessState == true)
                            {
                                if (bComplete && processState.ProcessStateKey != useProcessState.ProcessStateKey)
                                {
                                    OpenMessageBox("Application Type already has a Completed Process State");
                                    result = false;
                                    break;
                                }
                            }
                            if (processState.IsInitialProcessState == true)
                            {
                                if (bInitial && processState.ProcessStateKey != useProcessState.ProcessStateKey)
                                {
                                    OpenMessageBox("Application Type already has an Initial Process State");
                                    result = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Validates the milestone page and closes it with the handler the parent should run:
        /// "UpdateProcessState" in Update mode and "AddProcessState" otherwise. After any
        /// validation failure the modal stays open.
        /// </summary>
        public Result OnProcessStateSave()
        {
            Result result = Result.Success;
            Result statusCodeResult = Result.Success;

            try
            {
                IApplicationProcessState useProcessState = (IApplicationProcessState)CompList.GetByID(m_UseProcessState);
                if (useProcessState != null)
                {
                    // The default next state is looked up within the same application type as the
                    // state being saved, before validation runs.
                    useProcessState.DefaultNextState.ApplicationType = useProcessState.ApplicationType;
                    useProcessState.DefaultNextState.LoadByID();
                }

                // ValidatePageControls runs first, so the flag check and its message boxes run
                // only when the controls are valid.
                if (ValidatePageControls() && CheckProcessStateFlags())
                {
                    // The status code typed in the page is loaded if needed and, when non-empty,
                    // validated against the application type. A failure is shown next to
                    // ebApplicationStatus and nothing is closed.
                    useProcessState.UseApplicationStatus.Code = GetControlValue("ebApplicationStatus").ToString();
                    if (!useProcessState.UseApplicationStatus.IsLoaded)
                        useProcessState.UseApplicationStatus.Load();

                    if (useProcessState.UseApplicationStatus.Code.Length > 0)
                        statusCodeResult = useProcessState.ApplicationType.ValidateStatusCode(useProcessState.UseApplicationStatus);

                    if (!statusCodeResult.IsSuccess)
                    {
                        SetValidationMessage("ebApplicationStatus", statusCodeResult.Description);
                    }
                    else
                    {
                        if (useProcessState != null)
                        {
                            // A blank formula or default next state is cleared and stored as the
                            // placeholder key 1, so checks that look for keys above 1 treat it as
                            // unset.
                            if (GetFormulaString("ebNextStateFormula") == "")
                            {
                                useProcessState.NextStateFormula.Clear();
                                useProcessState.NextStateFormula.HandlerKey = 1;    //Dummy handler.
                            }
                            if ((string)GetControlValue("ebDefaultNextState") == "")
                            {
                                useProcessState.DefaultNextState.Clear();
                                useProcessState.DefaultNextState.ProcessStateKey = 1;
                            }
                        }

                        string stateMode = (string)GetStateValue("CurrentMode");
                        if (stateMode == "Update")
                            return CloseModalView("UpdateProcessState");
                        else
                        {
                            // In Add mode the trimmed code is looked up within the same
                            // application type. If a state with that code exists, a message is
                            // shown, the modal stays open and the successful load result is
                            // returned.
                            string processStateCode = (string)GetControlValue("ebProcessState");
                            processStateCode = processStateCode.Trim();

                            IApplicationProcessState currProcessState = (IApplicationProcessState)ServerApplication.NewComponent(ProcessStateMoniker, null, CurrentUser);
                            if (currProcessState != null)
                            {
                                currProcessState.Code = processStateCode;
                                currProcessState.ApplicationType.ApplicationTypeKey = useProcessState.ApplicationType.ApplicationTypeKey;
                                result = currProcessState.LoadByID();
                                if (result.IsSuccess && result != Result.NoDataFound)
                                {
                                    OpenMessageBox("Process State " + processStateCode + " already exists.");
                                    return result;
                                }
                            }
                            result = CloseModalView("AddProcessState");
                        }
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
        /// Reloads the cached process state and its status checks, then refreshes the status check
        /// grid. The status check modal names this method when it closes.
        /// </summary>
        public Result OnUseProcessStateRefreshGrid()
        {
            Result result = Result.Success;

            IApplicationProcessState useProcessState = (IApplicationProcessState)CompList.GetByID(m_UseProcessState);
            // Codes that are empty or a single space are skipped, so nothing reloads for a cleared
            // component.
            if (useProcessState != null && useProcessState.Code.Length > 0 && useProcessState.Code.CompareTo(" ") != 0)
            {
                String uckey = GetGridName("gUseStatusChecks");
                if (uckey != null && uckey.Length > 0)
                {
                    result = useProcessState.LoadByKey();
                    if (result.IsSuccess)
                        result = useProcessState.ProcessStateStatusChecks.Load();

                    // The grid state is found by a control name containing the grid name, and is
                    // refreshed after the reload.
                    GridState gridState = (GridState)GetControlValueContaining((string)uckey);
                    if (gridState != null)
                        gridState.Refresh(true);
                }
            }
            return result;
        }       

        /// <summary>
        /// Persists the cached process state once the add page closes. The application type key is
        /// parsed from the action node id as in OnCreateProcessState, so "IPS_12@PS" gives 12.
        /// </summary>
        public Result AddProcessState()
        {
            Result result = Result.Success;

            try
            {
                TreeSelectionState treeSel = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (treeSel == null)
                {
                    return result;
                }
                String key = treeSel.ActionNodeId;

                IApplicationProcessState useProcessState = (IApplicationProcessState)CompList.GetByID(m_UseProcessState);
                if (useProcessState != null)
                {
                    useProcessState.ApplicationType.ApplicationTypeKey = Int32.Parse(key.Substring(4, key.IndexOf("@") - 4));

                    // The audit fields are set inside the transaction, then AddConstraints runs
                    // before Add. Each step runs only if the previous one succeeded, and any
                    // failure or exception rolls the transaction back.
                    useProcessState.BeginTransaction();
                    useProcessState.AddedBy = CurrentUser.UserName;
                    useProcessState.AddedDateTime = ServerApplication.GetDateNow();
                    try
                    {
                        useProcessState.ProcessCollectionsRecursively = true;

                        if (result.IsSuccess)
                            result = useProcessState.AddConstraints();
                        if (result.IsSuccess)
                            result = useProcessState.Add();
                        if (result.IsSuccess)
                        {
                            useProcessState.CommitTransaction();

                            // After the commit, the action node's children are rebuilt so the new
                            // milestone appears, and the page is marked clean.
                            result = PopulateChildNodes(treeSel.ActionNodeId);
                            this.IsClean = true;
                        }
                        else
                            useProcessState.RollBackTransaction();
                    }
                    catch (Exception e)
                    {
                        useProcessState.RollBackTransaction();
                        OpenErrorBox(e);
                    }
                }
                // CurrentPage is reset to the tree page whether or not the add succeeded.
                SaveStateValue("CurrentPage", "UseProcessManagerTree.aspx");

            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }


            return result;
        }


        /// <summary>
        /// Updates the cached process state in a transaction. After the commit it repopulates the
        /// milestone node of its application type, so type 12 rebuilds "IPS_12@PS". The tree
        /// selection is only checked for null.
        /// </summary>
        public Result UpdateProcessState()
        {
            Result result = Result.Success;

            try
            {
                TreeSelectionState treeSel = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (treeSel == null)
                {
                    return result;
                }

                IApplicationProcessState useProcessState = (IApplicationProcessState)CompList.GetByID(m_UseProcessState);
                if (useProcessState != null)
                {
                    useProcessState.BeginTransaction();
                    try
                    {

                        result = useProcessState.Update();
                        if (result.IsSuccess)
                        {
                            useProcessState.CommitTransaction();

                            String nodeKey = "IPS_" + useProcessState.ApplicationType.ApplicationTypeKey.ToString() + "@PS";
                            result = PopulateChildNodes(nodeKey);

                        }
                        else
                            useProcessState.RollBackTransaction();
                    }
                    catch (Exception e)
                    {
                        useProcessState.RollBackTransaction();
                        OpenErrorBox(e);
                    }
                }
                SaveStateValue("CurrentPage", "UseProcessManagerTree.aspx");

            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }


            return result;
        }

        /// <summary>
        /// Opens the status check page in Add mode for the process state named by the last selected
        /// tree node.
        /// </summary>
        public Result OnUseStatusCheckAdd()
        {
            Result result = Result.Success;

            TreeSelectionState treeSel = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
            if (treeSel == null)
            {
                return result;
            }
            // The last entry of SelectedNodeIds is used. An empty list throws here, and this
            // method has no catch.
            string key = treeSel.SelectedNodeIds[treeSel.SelectedNodeIds.Count - 1];

            // The key follows the nine-character "PSSTACHK_" prefix, so "PSSTACHK_15" gives 15.
            // Keys of 1 or below open nothing.
            int iProcStateStatusCheckKey = Int32.Parse(key.Substring(9, key.Length - 9));
            if (iProcStateStatusCheckKey > 1)
            {
                IProcessStateStatusCheck useProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_UseProcessStateStatusCheck);
                if (useProcessStateStatusCheck != null)
                {
                    // The cached status check is cleared and tied to the state key.
                    // CurrentStatusCheckMode tells OnProcessStateStatusCheckSave to add rather
                    // than update.
                    useProcessStateStatusCheck.Clear();
                    useProcessStateStatusCheck.ProcessState.ProcessStateKey = iProcStateStatusCheckKey;
                    SaveStateValue("CurrentStatusCheckMode", "Add");

                    SaveStateValue("CurrentPage", "UseProcessManagerStatusCheck.aspx");
                    result = OpenModalWindow(PagePath + "/UseProcessManagerStatusCheck.aspx", 600, 836, "Status Check");
                }
            }
            return result;
        }

        /// <summary>
        /// Closes the status check modal and asks the parent to run OnUseProcessStateRefreshGrid.
        /// The close result is discarded and Success is returned.
        /// </summary>
        public Result OnStatusCheckClose()
        {
            Result result = Result.Success;

            CloseModalView("OnUseProcessStateRefreshGrid");

            return result;
        }

        /// <summary>
        /// Loads the status check whose grid key is passed and opens the page in Update mode. The
        /// key must be a boxed int, and keys of 1 or below are ignored.
        /// </summary>
        public Result OnUseStatusCheckChange(object key)
        {
            Result result = Result.Success;

            IProcessStateStatusCheck useProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_UseProcessStateStatusCheck);
            if (useProcessStateStatusCheck != null && ((int)key) > 1)
            {
                useProcessStateStatusCheck.ProcessStateStatusCheckKey = (int)key;
                result = useProcessStateStatusCheck.LoadByKey();

                if (result.IsSuccess && result != Result.NoDataFound)
                {
                    SaveStateValue("CurrentStatusCheckMode", "Update");

                    SaveStateValue("CurrentPage", "UseProcessManagerStatusCheck.aspx");
                    result = OpenModalWindow(PagePath + "/UseProcessManagerStatusCheck.aspx", 600, 836, "Status Check");
                }
            }
            return result;
        }

        /// <summary>
        /// Deletes the first key the grid reports as deleted, then removes it from the cached
        /// state's collection so the component matches the grid.
        /// </summary>
        public Result OnUseStatusCheckDelete()
        {
            Result result = Result.Success;

            try
            {
                GridState gridState = (GridState)GetControlValueContaining("gUseStatusChecks");
                // Without a grid or deleted keys, an error result with code 100 is returned and
                // nothing is deleted.
                if (gridState == null || gridState.DeletedKeys.Count == 0)
                    return new Result(100, ResultSeverity.Error, "Could not find grid deleted keys in control list");

                int key = (int)gridState.DeletedKeys[0];
                // A fresh component is loaded by key, so the cached status check being edited is
                // not disturbed.
                IProcessStateStatusCheck statusCheck = (IProcessStateStatusCheck)ServerApplication.NewComponent("Welririx.CDR.Use.ProcessStateStatusCheck", null, CurrentUser);
                if (statusCheck != null)
                {
                    statusCheck.ProcessStateStatusCheckKey = key;
                    result = statusCheck.LoadByKey();
                    if (result.IsSuccess && result != Result.NoDataFound)
                    {
                        // The delete runs only if BeginTransaction succeeds. A failed delete or an
                        // exception rolls back and leaves the cached collection unchanged.
                        result = statusCheck.BeginTransaction();
                        if (result.IsSuccess)
                        {
                            try
                            {
                                result = statusCheck.Delete();
                                if (result.IsSuccess)
                                {
                                    result = statusCheck.CommitTransaction();
                                    IApplicationProcessState useProcessState = (IApplicationProcessState)CompList.GetByID(m_UseProcessState);
                                    if (useProcessState != null)
                                        useProcessState.ProcessStateStatusChecks.RemoveByKey(key);
                                }
                                else
                                    statusCheck.RollBackTransaction();
                            }
                            catch (Exception e)
                            {
                                statusCheck.RollBackTransaction();
                                OpenErrorBox(e);
                            }
                        }
                    }
                    else
                        OpenMessageBox("Couldn't find the selected status check in the system.");
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return result;
        }

        /// <summary>
        /// Saves the cached status check in the mode stored by OnUseStatusCheckAdd or
        /// OnUseStatusCheckChange, then closes the modal and asks the parent to refresh the grid.
        /// </summary>
        public Result OnProcessStateStatusCheckSave()
        {

            Result result = Result.Success;

            try
            {
                if (ValidatePageControls())
                {
                    string statusCheckMode = (string)GetStateValue("CurrentStatusCheckMode");

                    IProcessStateStatusCheck processStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_UseProcessStateStatusCheck);
                    if (processStateStatusCheck != null)
                    {
                        // A blank formula clears CheckFormula. Otherwise a handler key above 1,
                        // set by the popup or by OnFormulaTextChange, switches the check type to
                        // Rule.
                        if (GetFormulaString("ebUseCheckFormula") == "")
                            processStateStatusCheck.CheckFormula.Clear();
                        else if (processStateStatusCheck.CheckFormula.HandlerKey > 1)
                        {
                            processStateStatusCheck.CheckType = UseProcessStateCheckType.Rule;
                        }
                        result = processStateStatusCheck.BeginTransaction();

                        if (result.IsSuccess)
                        {
                            // Any mode other than "Update" adds a new record stamped with the
                            // current user and the server time.
                            if (statusCheckMode.CompareTo("Update") == 0)
                            {
                                result = processStateStatusCheck.Update();
                            }
                            else
                            {
                                processStateStatusCheck.AddedBy = CurrentUser.UserName;
                                processStateStatusCheck.AddedDateTime = ServerApplication.GetDateNow();
                                result = processStateStatusCheck.Add();
                            }

                            // The commit and close happen only after a successful save. A failed
                            // Add or Update rolls back and the modal stays open.
                            if (result.IsSuccess)
                            {
                                result = processStateStatusCheck.CommitTransaction();

                                if (result.IsSuccess)
                                {
                                    result = CloseModalView("OnUseProcessStateRefreshGrid");
                                }
                            }
                            else
                                processStateStatusCheck.RollBackTransaction();
                        }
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
        /// Opens the formula picker popup for the formula field that raised the event, saving that
        /// field's id in session for NextStateFormulaPopupClosed.
        /// </summary>
        public Result OnNextStateFormulaPopup()
        {
            Result result = Result.Success;
            string controlname = "NextStateFormula";
            int eventId = 6914;
            int appTypeId = 6915;
            int moduleId = 6916;

            VContext.Session[SessionPopupSource] = VContext.SourceID;
            // A source id ending in "CheckFormula" switches the control name and the three ids
            // passed to the popup. Any other source keeps the next state formula values.
            if (VContext.SourceID.EndsWith("CheckFormula"))
            {
                controlname = "CheckFormula";
                eventId = 6906;
                appTypeId = 6907;
                moduleId = 6908;
            }
            result =
                CallChildApplet("Welririx.CDR.Use.UseFeeSetupCalcIDPopupApplet",
                                new EventDelegate(NextStateFormulaPopupClosed),
                                "Welririx.CDR.Use.UseApplication", controlname,
                                "Formula Popup", eventId, appTypeId, moduleId);
            return result;
        }

        /// <summary>
        /// Resolves the formula name typed into the check formula box to an event handler key on
        /// the cached status check.
        /// </summary>
        public Result OnFormulaTextChange()
        {
            string sFormula = "";
            Result result = Result.Success;
            int iEventHandler = 0;
            string sCompMoniker = "Welririx.CDR.Use.UseApplication";
            string sRealEventName = "CheckFormula";
            // Blank or whitespace text does nothing and returns Success.
            if (!string.IsNullOrEmpty(GetControlValue(GetDecoratedName("ebUseCheckFormula")).ToString().Trim()))
            {
                sFormula = GetControlValue(GetDecoratedName("ebUseCheckFormula")).ToString().Trim();

                // The "CheckFormula" event of the UseApplication business object is loaded. Its
                // associated handlers are scanned for a display name equal to the text, ignoring
                // case, and the first match wins.
                IWelririxEvent srcEvent = (IWelririxEvent)ServerApplication.NewComponent("Welririx.Core.WelririxEvent", null, CurrentUser);
                srcEvent.ProductFamilyName = Moniker.GetFamilyName(sCompMoniker);
                srcEvent.BusinessObjectName = Moniker.GetCompName(sCompMoniker);
                srcEvent.Name = sRealEventName;
                result = srcEvent.Load();
                if (result.IsSuccess)
                {
                    srcEvent.AssociatedEvents.Load();
                    IEventHandlerCollection eventHandlers = srcEvent.AssociatedEvents;
                    foreach (IEventHandler eventHandler in eventHandlers)
                    {
                        if (eventHandler.HandlerDisplayName.Equals(sFormula, StringComparison.InvariantCultureIgnoreCase))
                        {
                            iEventHandler = eventHandler.HandlerKey;
                            break;
                        }
                    }
                    // With no match the key stays 0 and the existing CheckFormula handler is kept.
                    if (iEventHandler > 1)
                    {
                        IProcessStateStatusCheck useProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_UseProcessStateStatusCheck);
                        if (useProcessStateStatusCheck != null)
                        {
                            useProcessStateStatusCheck.CheckFormula.HandlerKey = iEventHandler;
                        }
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Callback for the formula popup. It reads and removes the source id saved by
        /// OnNextStateFormulaPopup, then applies the chosen handler key to the matching formula.
        /// </summary>
        public Result NextStateFormulaPopupClosed(params object[] val)
        {
            string source = "";
            IApplicationProcessState useProcessState = (IApplicationProcessState)CompList.GetByID(m_UseProcessState);
            if (VContext.Session[SessionPopupSource] != null)
            {
                source = (String)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
            }

            // The first argument must be a GridState with a selected key. That key is parsed as an
            // int, and only values above 1 are stored.
            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                GridState gridState = val[0] as GridState;
                if (gridState != null && gridState.SelectedKey != null)
                {
                    int iWelririxEvent = int.Parse(gridState.SelectedKey.ToString());
                    if (iWelririxEvent > 1)
                    {
                        // Sources ending in "CheckFormula" update the status check's formula, and
                        // any other source, including an empty one, updates the process state's
                        // next state formula.
                        if (source.EndsWith("CheckFormula"))
                        {
                            IProcessStateStatusCheck useProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_UseProcessStateStatusCheck);
                            if (useProcessStateStatusCheck != null)
                            {
                                useProcessStateStatusCheck.CheckFormula.HandlerKey = iWelririxEvent;
                            }
                        }
                        else
                        {
                            if (useProcessState != null)
                            {
                                useProcessState.NextStateFormula.HandlerKey = iWelririxEvent;
                            }
                        }
                    }

                    if (source != null)
                    {
                        // The source control is then filled with the "dispName" cell of the first
                        // selected row.
                        return SetControlValue(source, gridState.SelectedRows[0].Cells["dispName"].Value.ToString());
                    }

                }
            }
            return Result.Success;
        }

        /// <summary>
        /// Returns the value of the first control whose name ends with sID, or "" if none matches.
        /// Matching on the suffix finds the control whatever prefix its name carries.
        /// </summary>
        private string GetFormulaString(string sID)
        {
            string sFormula = "";
            string controlName = null;
            string ControlKey = null;

            System.Collections.IDictionaryEnumerator cvEnum = VContext.ControlValues.GetEnumerator();
            if (cvEnum != null)
            {
                while (cvEnum.MoveNext())
                {
                    controlName = cvEnum.Key.ToString();

                    if (controlName.EndsWith(sID))
                    {
                        // The value's ToString is returned. When several names match, the first
                        // one the enumerator yields is used.
                        ControlKey = cvEnum.Value.ToString();
                        sFormula = ControlKey;
                        break;
                    }

                }
            }

            return sFormula;
        }

        #endregion
    }
}
