/*
 * Starts adding fee types from the selected node of the process manager tree, opens selection
 * popups and applies their results, fills tree child nodes, and validates review types, inspection
 * types and open case status checks. The three add handlers share one flow. Each reads the tree
 * selection and takes a node id from it or from the "FeeTypeNode" state value. It then parses
 * integer keys out of that id, registers fresh components in CompList under shared IDs such as
 * m_AppTypeCompId and m_FeeType, and saves "PROCESSSTATE", "CurrentMode" and "CurrentPage" before
 * opening a modal page that picks that state up. Each popup opener stores VContext.SourceID in the
 * session under SessionPopupSource before calling the child applet, and most close handlers read
 * and remove that entry to find the control to update.
 */
namespace Welririx.CDR.Use
{
    using System;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.UI.Web.Controls;
    using CDRCommonApplet;
    public partial class UseProcessManagerApplet : CDRProcessManagerAppletBase
    {
        /// <summary>
        /// Add Regular Fee type to Application Type or Initial Fee add on milestone.
        /// </summary>
        /// <returns>Result object indicating success or failure. Is this object a string or Result.</returns>
        public Welririx.Core.Result OnAddRegularFeeType()
        {
            // res starts as Success and is replaced by NodeTypeMatch's result, so a selection that
            // passes matching but whose id ends in neither node suffix returns success without
            // opening any window.
            Result res = Result.Success;
            try
            {
                // A missing tree value or one that is not a TreeSelectionState skips all the work
                // and returns Success.
                TreeSelectionState tss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;

                if (tss != null)
                {
                    string strActionNodeId = "";
                    bool bTypeMatched = false;

                    // bTypeMatched is an out value from NodeTypeMatch, checked against the grid,
                    // column and m_REGULARPREFIX. When the current selection does not match, the
                    // id saved in state under "FeeTypeNode" is used instead; if neither yields an
                    // id, the empty string leads to the "Invalid Node Selection" error below.
                    res = NodeTypeMatch(tss, "gridFeeTypes", "gcProcess1", m_REGULARPREFIX, out bTypeMatched);

                    if (res.IsSuccess)
                    {
                        if (bTypeMatched)
                        {
                            strActionNodeId = tss.ActionNodeId;
                        }
                        else if (GetStateValue("FeeTypeNode") != null)
                        {
                            strActionNodeId = GetStateValue("FeeTypeNode").ToString();
                        }

                        if (strActionNodeId.Length == 0)
                        {
                            // The error Result (code 21) is added to the existing res rather than
                            // replacing it, and no component or state value is touched on this
                            // path.
                            res += new Result(21, (ResultSeverity)ResultSeverityId.Error, "Invalid Node Selection");
                        }
                        else
                        {
                            // The application type component is reused across calls under
                            // m_AppTypeCompId; one is created and registered only the first time
                            // it is missing, so later handlers and popups find the same instance.
                            var apType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
                            if (null == apType)
                            {
                                apType = (IApplicationType)NewComponent(ApplicationTypeMoniker);
                                CompList.Add(apType, m_AppTypeCompId);
                            }

                            // The kind of fee is saved in state under the same m_FeeType key that
                            // CompList uses for the fee type component, so the opened page can
                            // tell which of the three add handlers started it.
                            this.SaveStateValue(m_FeeType, "Regular");

                            if (strActionNodeId.EndsWith(m_ApplicationTypeNodeSuffix))
                            {
                                // Add Fee Type to Application Type
                                IFeeType feeType = (IFeeType)NewComponent("Welririx.CDR.Use.FeeType");
                                // Removing before adding replaces any fee type left in CompList
                                // from an earlier add, so the modal page always edits a fresh
                                // component.
                                CompList.RemoveByID(m_FeeType);
                                CompList.Add(feeType, m_FeeType);

                                // Returns the Fee Type Library.
                                Welririx.CDR.IFeeType feeTypeLibrary = (Welririx.CDR.IFeeType)NewComponent("Welririx.CDR.FeeType");
                                // Only the regular handler creates a separate library component,
                                // registers it under m_FeeTypeLib and assigns it as the fee type's
                                // FeeLibraryType; the additional and initial handlers do not do
                                // this in their application type branches.
                                CompList.RemoveByID(m_FeeTypeLib);
                                CompList.Add(feeTypeLibrary, m_FeeTypeLib);
                                feeType.FeeLibraryType = feeTypeLibrary;

                                // The key is the text from index 8 up to the first '@'. For
                                // example, if '@' sits at index 11, Substring(8, 3) takes the
                                // three characters at 8 to 10. Non-numeric text or a missing '@'
                                // throws, and the catch shows the error box and returns res as it
                                // stood.
                                feeType.ApplicationType.ApplicationTypeKey = Int32.Parse(strActionNodeId.Substring(8, strActionNodeId.IndexOf("@") - 8));

                                // IsMileStone false marks this add as attached to an application
                                // type rather than a process state; the page is opened after all
                                // state values are saved so it can read them.
                                this.SaveStateValue("PROCESSSTATE", "Fees");
                                IsMileStone = false;
                                this.SaveStateValue("CurrentMode", "Add");
                                this.SaveStateValue("CurrentPage", "UseFeeStandard.aspx");
                                res = OpenModalWindow(PagePath + "/UseFeeStandard.aspx", 590, 386, "Standard Fee Type");
                            }
                            else if (strActionNodeId.EndsWith(m_ProcessStateNodeSuffix))
                            {
                                // Add Fee Type to Milestone or Process State
                                int nProcessStateKey = Int32.Parse(strActionNodeId.Substring(8, strActionNodeId.IndexOf("*") - 8));
                                // The process state key above comes from index 8 up to the first
                                // '*', and the application type key comes from just after '*' up
                                // to the first '@'. For example, with '*' at 10 and '@' at 13, the
                                // process state key is characters 8 to 9 and the application type
                                // key is characters 11 to 12.
                                int nIdx = strActionNodeId.IndexOf("*") + 1;
                                int nAppTypeKey = Int32.Parse(strActionNodeId.Substring(nIdx, strActionNodeId.IndexOf("@") - nIdx));

                                apType.ApplicationTypeKey = nAppTypeKey;

                                apType.FeeTypes.ApplicationType = nAppTypeKey;
                                apType.FeeTypes.AddOnProcessState = nProcessStateKey;
                                // Loading the fee types for this application type and process
                                // state fills apType.FeeTypes. res from this load is overwritten
                                // by LoadByKey below, so only that later result decides whether
                                // the page opens.
                                res = apType.FeeTypes.Load();

                                IFeeType feeType = (IFeeType)NewComponent("Welririx.CDR.Use.FeeType");
                                CompList.RemoveByID(m_FeeType);
                                CompList.Add(feeType, m_FeeType);

                                // Clear runs before the keys are set so no values from a previous
                                // use of the component remain; the keys then identify the process
                                // state to load.
                                feeType.Clear();
                                feeType.AddOnProcessState.ProcessStateKey = nProcessStateKey;
                                feeType.ApplicationType.ApplicationTypeKey = nAppTypeKey;
                                feeType.FeeTypeKey = 1;
                                feeType.FeeLibraryType.CDRProductFamily = CDRProductFamily.Use;
                                // The popup opens only if the process state loads by key;
                                // otherwise its failing Result is returned and IsMileStone and the
                                // page state values are left as they were.
                                res = feeType.AddOnProcessState.LoadByKey();
                                if (res.IsSuccess)
                                {
                                    IsMileStone = true;
                                    this.SaveStateValue("PROCESSSTATE", "Fees");
                                    this.SaveStateValue("CurrentMode", "Add");
                                    this.SaveStateValue("CurrentPage", "UseFeeStandard.aspx");
                                    res = OpenModalWindow(PagePath + "/UseFeeStandard.aspx", 590, 386, "Standard Fee Type");
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any exception, including a key parse failure, is reported through the error box
                // instead of propagating, and the method still returns res.
                OpenErrorBox(ex);
            }

            return res;
        }

        /// <summary>
        /// Add Additional Deposit Fee type to Application Type or Milestone.
        /// </summary>
        /// <returns>Result object indicating success or failure. Is this object a string or Result.</returns>
        public Welririx.Core.Result OnAddAdditionalFeeType()
        {
            // Same flow as OnAddRegularFeeType, with m_ADDITIONALDEPOSITPREFIX, the "Additional"
            // state value, UseFeeAdditionalDeposit.aspx and a 406-pixel-high window. No fee
            // library component is registered in the application type branch.
            Result res = Result.Success;
            try
            {
                TreeSelectionState tss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;

                if (tss != null)
                {
                    string strActionNodeId = "";
                    bool bTypeMatched = false;

                    // A failed match returns NodeTypeMatch's Result directly; nothing is parsed or
                    // saved.
                    res = NodeTypeMatch(tss, "gridFeeTypes", "gcProcess1", m_ADDITIONALDEPOSITPREFIX, out bTypeMatched);

                    if (res.IsSuccess)
                    {
                        if (bTypeMatched)
                        {
                            strActionNodeId = tss.ActionNodeId;
                        }
                        else if (GetStateValue("FeeTypeNode") != null)
                        {
                            strActionNodeId = GetStateValue("FeeTypeNode").ToString();
                        }

                        if (strActionNodeId.Length == 0)
                        {
                            res += new Result(21, (ResultSeverity)ResultSeverityId.Error, "Invalid Node Selection");
                        }
                        else
                        {
                            var apType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
                            if (apType == null)
                            {
                                apType = (IApplicationType)NewComponent(ApplicationTypeMoniker);
                                CompList.Add(apType, m_AppTypeCompId);
                            }

                            this.SaveStateValue(m_FeeType, "Additional");

                            if (strActionNodeId.EndsWith(m_ApplicationTypeNodeSuffix))
                            {
                                // Add Fee Type to Application Type
                                IFeeType feeType = (IFeeType)NewComponent("Welririx.CDR.Use.FeeType");
                                CompList.RemoveByID(m_FeeType);
                                CompList.Add(feeType, m_FeeType);

                                // Here the key starts at index 18 instead of 8. For example, with
                                // '@' at index 21, Substring(18, 3) parses the three characters at
                                // 18 to 20.
                                feeType.ApplicationType.ApplicationTypeKey = Int32.Parse(strActionNodeId.Substring(18, strActionNodeId.IndexOf("@") - 18));

                                this.SaveStateValue("PROCESSSTATE", "Fees");
                                IsMileStone = false;
                                this.SaveStateValue("CurrentMode", "Add");
                                this.SaveStateValue("CurrentPage", "UseFeeAdditionalDeposit.aspx");
                                res = OpenModalWindow(PagePath + "/UseFeeAdditionalDeposit.aspx", 590, 406, "Additional Deposit Fee Type");
                            }
                            else if (strActionNodeId.EndsWith(m_ProcessStateNodeSuffix))
                            {
                                // Add Fee Type to Milestone or Process State
                                int nProcessStateKey = Int32.Parse(strActionNodeId.Substring(18, strActionNodeId.IndexOf("*") - 18));
                                // As in the regular handler, '*' separates the process state key
                                // (index 18 up to '*') from the application type key (after '*' up
                                // to '@').
                                int nIdx = strActionNodeId.IndexOf("*") + 1;
                                int nAppTypeKey = Int32.Parse(strActionNodeId.Substring(nIdx, strActionNodeId.IndexOf("@") - nIdx));

                                apType.ApplicationTypeKey = nAppTypeKey;

                                apType.FeeTypes.ApplicationType = nAppTypeKey;
                                apType.FeeTypes.AddOnProcessState = nProcessStateKey;
                                res = apType.FeeTypes.Load();

                                // A new fee type replaces the one registered under m_FeeType
                                // before its keys are set for the process state lookup.
                                IFeeType feeType = (Welririx.CDR.Use.IFeeType)this.NewComponent("Welririx.CDR.Use.FeeType");
                                CompList.RemoveByID(m_FeeType);
                                CompList.Add(feeType, m_FeeType);

                                feeType.Clear();
                                feeType.AddOnProcessState.ProcessStateKey = nProcessStateKey;
                                feeType.ApplicationType.ApplicationTypeKey = nAppTypeKey;
                                feeType.FeeTypeKey = 1;
                                feeType.FeeLibraryType.CDRProductFamily = CDRProductFamily.Use;
                                // The page opens only when the process state loads; a failure
                                // leaves the earlier state values unchanged.
                                res = feeType.AddOnProcessState.LoadByKey();
                                if (res.IsSuccess)
                                {
                                    IsMileStone = true;
                                    this.SaveStateValue("PROCESSSTATE", "Fees");
                                    this.SaveStateValue("CurrentMode", "Add");
                                    this.SaveStateValue("CurrentPage", "UseFeeAdditionalDeposit.aspx");
                                    res = OpenModalWindow(PagePath + "/UseFeeAdditionalDeposit.aspx", 590, 406, "Additional Deposit Fee Type");
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                OpenErrorBox(ex);
            }
            return res;
        }

        /// <summary>
        /// Add Initial Deposit Fee type to Application Type or Initial Fee add on milestone.
        /// </summary>
        /// <returns>Result object indicating success or failure. Is this object a string or Result.</returns>
        public Result OnAddInitialFeeType()
        {
            // Same flow as the other two add handlers, with m_INITIALDEPOSITPREFIX, the "Initial"
            // state value, UseFeeInitialDeposit.aspx and a 436-pixel-high window.
            Result res = Result.Success;
            try
            {
                TreeSelectionState tss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (tss != null)
                {
                    string strActionNodeId = "";
                    bool bTypeMatched = false;

                    // The prefix passed here decides whether the selected node counts as a match
                    // for initial deposit fees.
                    res = NodeTypeMatch(tss, "gridFeeTypes", "gcProcess1", m_INITIALDEPOSITPREFIX, out bTypeMatched);

                    if (res.IsSuccess)
                    {
                        if (bTypeMatched)
                        {
                            strActionNodeId = tss.ActionNodeId;
                        }
                        else if (GetStateValue("FeeTypeNode") != null)
                        {
                            strActionNodeId = GetStateValue("FeeTypeNode").ToString();
                        }

                        if (strActionNodeId.Length == 0)
                        {
                            res += new Result(21, (ResultSeverity)ResultSeverityId.Error, "Invalid Node Selection");
                        }
                        else
                        {
                            var apType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
                            if (apType == null)
                            {
                                apType = (IApplicationType)NewComponent(ApplicationTypeMoniker);
                                CompList.Add(apType, m_AppTypeCompId);
                            }

                            this.SaveStateValue(m_FeeType, "Initial");


                            if (strActionNodeId.EndsWith(m_ApplicationTypeNodeSuffix))
                            {
                                // Add Fee Type to Application Type

                                IFeeType feeType = (Welririx.CDR.Use.IFeeType)NewComponent("Welririx.CDR.Use.FeeType");
                                CompList.RemoveByID(m_FeeType);
                                CompList.Add(feeType, m_FeeType);

                                // Key parsing starts at index 15 in this handler. For example,
                                // with '@' at index 18, Substring(15, 3) is parsed.
                                feeType.ApplicationType.ApplicationTypeKey = Int32.Parse(strActionNodeId.Substring(15, strActionNodeId.IndexOf("@") - 15));

                                this.SaveStateValue("PROCESSSTATE", "Fees");
                                IsMileStone = false;
                                this.SaveStateValue("CurrentMode", "Add");
                                this.SaveStateValue("CurrentPage", "UseFeeInitialDeposit.aspx");
                                res = OpenModalWindow(PagePath + "/UseFeeInitialDeposit.aspx", 590, 436, "Initial Deposit Fee Type");
                            }
                            else if (strActionNodeId.EndsWith(m_ProcessStateNodeSuffix))
                            {
                                // Add Fee Type to Milestone or Process State
                                int nProcessStateKey = Int32.Parse(strActionNodeId.Substring(15, strActionNodeId.IndexOf("*") - 15));
                                // The process state key comes from index 15 up to '*'; the
                                // application type key comes from just after '*' up to '@'.
                                int nIdx = strActionNodeId.IndexOf("*") + 1;
                                int nAppTypeKey = Int32.Parse(strActionNodeId.Substring(nIdx, strActionNodeId.IndexOf("@") - nIdx));

                                apType.ApplicationTypeKey = nAppTypeKey;
                                apType.FeeTypes.ApplicationType = nAppTypeKey;
                                apType.FeeTypes.AddOnProcessState = nProcessStateKey;
                                res = apType.FeeTypes.Load();

                                // Unlike the regular and additional handlers, this reuses the fee
                                // type already in CompList; a new one is registered under
                                // m_FeeType so the popup page finds it.
                                IFeeType feeType = (IFeeType)CompList.GetByID(m_FeeType);
                                // Because the fee type may be reused here, Clear below is what
                                // removes values from an earlier add before the keys are set.
                                if (feeType == null)
                                {
                                    feeType = (IFeeType)NewComponent("Welririx.CDR.Use.FeeType");
                                    CompList.Add(feeType, m_FeeType);
                                }
                                feeType.Clear();
                                feeType.AddOnProcessState.ProcessStateKey = nProcessStateKey;
                                feeType.ApplicationType.ApplicationTypeKey = nAppTypeKey;
                                feeType.FeeTypeKey = 1;
                                feeType.FeeLibraryType.CDRProductFamily = CDRProductFamily.Use;
                                // As in the other handlers, this load result replaces the
                                // FeeTypes.Load result, and only its success opens the page.
                                res = feeType.AddOnProcessState.LoadByKey();
                                if (res.IsSuccess)
                                {
                                    IsMileStone = true;
                                    this.SaveStateValue("PROCESSSTATE", "Fees");
                                    this.SaveStateValue("CurrentMode", "Add");
                                    this.SaveStateValue("CurrentPage", "UseFeeInitialDeposit.aspx");
                                    res = OpenModalWindow(PagePath + "/UseFeeInitialDeposit.aspx", 590, 436, "Initial Deposit Fee Type");
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                OpenErrorBox(ex);
            }
            return res;
        }

        /// <summary>
        /// Display popup to select milestone.
        /// </summary>
        /// <returns>Result value.</returns>
        public Result OnProcessStateInitialFeePopup()
        {
            // Opens the process state popup in search mode, passing the current application type
            // key when one is registered in CompList.
            Result res = Result.Success;

            // val[0] is true and val[1] holds the application type key; when no application type
            // is in CompList, val[1] stays null.
            object[] val = new object[2];
            val[0] = (bool)true;    // Search Mode
            IApplicationType apType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
            if (apType != null)
            {
                // The component is loaded by key first only if it is not yet loaded, so the key
                // read next comes from a loaded component.
                if (apType.IsLoaded == false) apType.LoadByKey();

                val[1] = apType.ApplicationTypeKey;
            }

            // The source control id must be in the session before the child applet opens, because
            // FeeInitialMileStonePopupClose reads it to know which control receives the selection.
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            // FeeInitialMileStonePopupClose is passed as the close callback together with val.
            res = CallChildApplet("Welririx.CDR.Use.UseProcessStatePopupApplet", new Welririx.UI.Web.Events.EventDelegate(FeeInitialMileStonePopupClose), val);
            return res;
        }

        /**
         * @function    Welririx.CDR.Use.UseProcessManagerApplet.FeeInitialMileStonePopupClose
         * @brief       Close Initial Deposit Milestone popup.
         * @brief       Sets value on the control who called this popup
         * @param[in]   info                    Parameters sent from event -- usually list of parameters
         * @retval      Result                  Result of this method
         * @details     Popup selection event handler. Event dealt with within workflow applet.
         */
        public Welririx.Core.Result FeeInitialMileStonePopupClose(params object[] info)
        {
            // Nothing happens and Success is returned unless the first argument is a GridState and
            // the session still holds the source control id. In that case the session entry is
            // left in place.
            if (info != null && info.Length > 0)
            {
                if (info[0] is Welririx.UI.Web.Controls.GridState && VContext.Session[SessionPopupSource] != null)
                {
                    string strSource = (string)VContext.Session[SessionPopupSource];
                    // The session entry is removed before the grid is inspected, so a second close
                    // event finds no source and does nothing.
                    VContext.Session.Remove(SessionPopupSource);
                    Welririx.UI.Web.Controls.GridState gridState = info[0] as  Welririx.UI.Web.Controls.GridState;
                    if (gridState != null)
                    {
                        if (gridState.SelectedRows.Count > 0)
                        {
                            // Each selected row's ProcessStateKey cell is parsed. This method has
                            // no try block, so a non-numeric value throws to the caller.
                            foreach (GridState.GridRow row in gridState.SelectedRows)
                            {
                                foreach (GridState.GridCell gridCell in row.Cells)
                                {
                                    if (gridCell.Column.ID != null)
                                    {
                                        if (gridCell.Column.Bind.CompareTo("ApplicationProcessState.ProcessStateKey") == 0)
                                        {
                                            int nProcessStateKey = Int32.Parse(gridCell.Value.ToString());
                                            if (nProcessStateKey > 1)
                                            {
                                                // The break leaves only the loop over this row's
                                                // cells; the outer loop goes on with the next
                                                // selected row.
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The selected key, converted to a string, is written to the control that
                        // opened the popup, and that call's Result is returned. A null key falls
                        // through to Success.
                        if (gridState.SelectedKey != null)
                        {
                            return SetControlValue(strSource, Welririx.Core.Converter.CastToString(gridState.SelectedKey));
                        }
                    }
                }
            }
            return Result.Success;
        }


        /// <summary>
        /// Populate project manager tree node.
        /// </summary>
        /// <returns>Result -- true if successful, false otherwise.</returns>
        private Result PopulateChildNodes(string strNodeId)
        {
            // Chooses a loader by the pattern of the node id. The checks run in order, so an id
            // matching several patterns goes to the first one. For example, an id starting with
            // "PS@" and ending with "@PS" goes to PopulateProcessStates, not
            // PopulateProcessStateNode. An id matching none returns Success with nothing loaded.
            Result res = Result.Success;
            try
            {
                // Ids equal to m_ProcessState_ID or ending in "@PS" are checked before every
                // prefix test.
                if (strNodeId == m_ProcessState_ID || strNodeId.EndsWith("@PS"))
                {
                    // Populate process state
                    res = PopulateProcessStates(strNodeId);
                }
                else if (strNodeId.StartsWith("AF_"))
                {
                    // populate Fee Schedules
                    res = GetFeeScheduleChildNodes(strNodeId);
                }
                else if (strNodeId == m_FEESCHEDULES_ID)
                {
                    // Only the fee schedules root id reaches this; ids starting with "AF_" were
                    // sent to GetFeeScheduleChildNodes above.
                    res = LoadFeeSchedules(strNodeId);
                }
                else if (strNodeId.StartsWith("GRP_"))
                {
                    // populate Code Violation Groups
                    res = PopulateCodeViolationGroup(strNodeId);
                }
                else if (strNodeId == m_APPLICATIONTYPES_ID || strNodeId.EndsWith("@AT"))
                {
                    // populate Application Types
                    res = GetApplicationTypesChildNodes(strNodeId);
                }
                else if (strNodeId.StartsWith("PS@"))
                {
                    // populate Application Type node
                    res = PopulateProcessStateNode(strNodeId);
                    // The types view is swapped to the application types grid only after the
                    // process state node loads successfully.
                    if (res.IsSuccess)
                    {
                        SwapView("uccTypes", PagePath + "/UseApplicationTypesGrid.ascx");
                    }
                }

            }
            catch (System.Exception ex)
            {
                // Exceptions from any loader are shown in the error box, and the Result set so far
                // is returned.
                OpenErrorBox(ex);
            }
            return res;
        }

        /// <summary>
        /// Popup Menu command
        /// </summary>
        private void AddPopupMenuCommand(ref MenuCommandCollection commands, string sDisplayText, string sRule, int nViewAccessId)
        {
            try
            {
                // Builds a menu command from its display text and rule, gives it the view access
                // id, and appends it to the caller's collection. If anything throws, the error box
                // is shown and no command is added.
                MenuCommand mc = new MenuCommand(sDisplayText, sRule);
                mc.ViewAccessId = nViewAccessId;
                commands.Add(mc);
            }
            catch (System.Exception ex)
            {
                OpenErrorBox(ex);
            }
        }

        /// <summary>
        /// Validate if the object ReviewType has a valid "Code" and "ApplicationType" assinged to it. If 
        /// we have a matching review type it is assigned to 
        /// </summary>
        /// <param name="oReviewType"></param>
        /// <param name="oApType"></param>
        /// <param name="bDisplayMessage"></param>
        /// <param name="sMsgID"></param>
        /// <returns></returns>
        private Welririx.Core.Result ValidateReviewType(ref IReviewType oReviewType, IApplicationType oApType,
            bool bDisplayMessage, string sMsgID)
        {
            // Returns the Result of the lookup validation. Through ref it may also replace the
            // caller's review type with a loaded component. A null review type or an empty Code
            // skips everything and returns Success; a null Code throws at Length.
            Result res = Result.Success;
            if (oReviewType != null && oReviewType.Code.Length > 0)
            {
                // A separate component is used for the lookup so the caller's object is not
                // changed by validation; if it cannot be created, Success is returned unchanged.
                IReviewType oTmpReviewType = (IReviewType)ServerApplication.NewComponent(
                    "Welririx.CDR.Use.ReviewType", null, CurrentUser);
                if (oTmpReviewType != null)
                {
                    oTmpReviewType.Code = oReviewType.Code;
                    oTmpReviewType.ApplicationType = oApType;
                    // The code is checked together with the application type, so the same code can
                    // pass for one application type and fail for another.
                    res = oTmpReviewType.ValidateReviewType();
                    // On failure or no data, the caller's object is left as is and the failing
                    // Result is returned. The validation message is set only when bDisplayMessage
                    // is true.
                    if (res.HasFailed || res.IsNoDataFound)
                    {
                        if (bDisplayMessage)
                        {
                            this.SetValidationMessage(sMsgID, "Invalid value for Review Type");
                        }
                    }
                    else
                    {
                        // If we have a valid number for the ReviewType, check to see if it has been
                        // modified else use the existing Review Type.
                        if (oReviewType.ReviewTypeKey > 1)
                        {
                            // For a key above 1 the stored record is loaded so it can be compared
                            // with the caller's values.
                            IReviewType oSavedReviewType = (IReviewType)ServerApplication.NewComponent(
                                "Welririx.CDR.Use.ReviewType", null, CurrentUser);
                            if (oSavedReviewType != null)
                            {
                                oSavedReviewType.ReviewTypeKey = oReviewType.ReviewTypeKey;
                                oSavedReviewType.LoadByKey();
                                // The comparison ignores case. For example, code "ab" with
                                // description "x" equals a stored "AB"/"X", so the stored record
                                // is handed back. A changed description makes the two differ, and
                                // the validated component is used instead.
                                if (oReviewType.Code.ToUpper().Equals(oSavedReviewType.Code.ToUpper()) &&
                                    oReviewType.Description.ToUpper().Equals(oSavedReviewType.Description.ToUpper()))
                                {
                                    // our temp ReviewType equals our current review type so we can still use it.
                                    oReviewType = oSavedReviewType;
                                }
                                else
                                {
                                    // Use the temp ReviewType because it has been modified.
                                    oTmpReviewType.LoadByKey();
                                    // The ref parameter now points at a different component, so
                                    // any unsaved edits on the caller's original object are not in
                                    // what the caller gets back.
                                    oReviewType = oTmpReviewType;
                                }
                            }
                        }
                        else
                        {
                            // For keys of 1 or below there is no stored record to compare against,
                            // so the validated component is loaded and returned.
                            oTmpReviewType.LoadByKey();
                            oReviewType = oTmpReviewType;
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Validate if the object InspectionType has a valid "Code" and "ApplicationType" assinged to it. If 
        /// we have a matching review type it is assigned to 
        /// </summary>
        /// <param name="oInspectionType"></param>
        /// <param name="oApType"></param>
        /// <param name="bDisplayMessage"></param>
        /// <param name="sMsgID"></param>
        /// <returns></returns>
        private Welririx.Core.Result ValidateInspectionType(ref IInspectionType oInspectionType, IApplicationType oApType,
            bool bDisplayMessage, string sMsgID)
        {
            // Same steps as ValidateReviewType, applied to inspection types. It uses
            // InspectionTypeKey and ValidateInspectionType, and the message reads "Invalid value
            // for Inspection Type".
            Result res = Result.Success;
            // A null object or empty Code returns Success without any lookup.
            if (oInspectionType != null && oInspectionType.Code.Length > 0)
            {
                IInspectionType oTmpInspType = (IInspectionType)ServerApplication.NewComponent(
                    "Welririx.CDR.Use.InspectionType", null, CurrentUser);
                if (oTmpInspType != null)
                {
                    oTmpInspType.Code = oInspectionType.Code;
                    oTmpInspType.ApplicationType = oApType;
                    // Validation pairs the code with oApType, as in the review type check.
                    res = oTmpInspType.ValidateInspectionType();
                    // The caller's object is kept when validation fails or finds no data; the
                    // message appears only if bDisplayMessage is true.
                    if (res.HasFailed || res.IsNoDataFound)
                    {

                        if (bDisplayMessage)
                        {
                            this.SetValidationMessage(sMsgID, "Invalid value for Inspection Type");
                        }
                    }
                    else
                    {
                        // If we have a valid number for the InspectionType, check to see if it has been
                        // modified else use the existing Inspection Type.
                        if (oInspectionType.InspectionTypeKey > 1)
                        {
                            // A key above 1 triggers loading the stored inspection type for
                            // comparison.
                            IInspectionType oSavedInspType = (IInspectionType)ServerApplication.NewComponent(
                                "Welririx.CDR.Use.InspectionType", null, CurrentUser);
                            if (oSavedInspType != null)
                            {
                                oSavedInspType.InspectionTypeKey = oInspectionType.InspectionTypeKey;
                                oSavedInspType.LoadByKey();
                                // Code and description are compared without regard to case. If
                                // both match, the stored record replaces the caller's object;
                                // otherwise the validated one does.
                                if (oInspectionType.Code.ToUpper().Equals(oSavedInspType.Code.ToUpper()) &&
                                    oInspectionType.Description.ToUpper().Equals(oSavedInspType.Description.ToUpper()))
                                {
                                    // our temp InspectionType equals our current inspection type so we can still use it.
                                    oInspectionType = oSavedInspType;
                                }
                                else
                                {
                                    // Use the temp InspectionType because it has been modified.
                                    oTmpInspType.LoadByKey();
                                    // Since this is a ref parameter, the caller's variable now
                                    // refers to the reloaded component rather than the object it
                                    // passed in.
                                    oInspectionType = oTmpInspType;
                                }
                            }
                        }
                        else
                        {
                            // Keys of 1 or below skip the comparison and take the validated,
                            // loaded component.
                            oTmpInspType.LoadByKey();
                            oInspectionType = oTmpInspType;
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Validate open case status checks for existing open case status values.
        /// In either case (whether this is an add or edit operation) an open case type is valid
        /// if the open case code is different from existing open case code or is blank alone.
        /// Upon success returns true else false.
        /// </summary>
        /// <param name="oOpen">Open case check object</param>
        /// <param name="obj">Process state status check object</param>
        /// <param name="bAdd">Flag to indicate whether this an add or edit operation</param>
        /// <returns>returns Welririx.Core.Result</returns>
        private Result ValidateOpenCases(IProcessStateCaseStatusCheck oOpen, IProcessStateStatusCheck obj, bool bAdd)
        {
            // An empty CaseInfoStatus on oOpen skips both the status lookup and the duplicate
            // scan, so Success is returned.
            Result res = Result.Success;

            if (oOpen.CaseInfoStatus.Length > 0)
            {
                // If the status code component cannot be created, res stays Success and the
                // duplicate scan below still runs on the unchecked status text.
                Welririx.CDR.CodeEnforcement.IStatusCode oCode = (Welririx.CDR.CodeEnforcement.IStatusCode)NewComponent("Welririx.CDR.CodeEnforcement.StatusCode", CurrentUser);
                if (oCode != null)
                {
                    oCode.Code = oOpen.CaseInfoStatus;
                    // A failed or empty lookup puts the message on the gcStatus column of the open
                    // check grid, and res keeps that Result so the duplicate scan is skipped.
                    res = oCode.CheckInDatabase();
                    if (res.HasFailed || res.IsNoDataFound)
                    {
                        string sGridName = GetGridName("gOpenCheckTypeStatus");
                        string sCol = sGridName + "!gcStatus";

                        SetValidationMessage(sCol, "Invalid value for Status Code");
                    }
                    else
                    {
                        // On success the caller's status is overwritten with the code as the
                        // lookup component holds it, so the duplicate check compares that form.
                        oOpen.CaseInfoStatus = oCode.Code;
                    }
                }

                // The duplicate scan runs only after a lookup that succeeded with data, or when no
                // lookup component was created.
                if (res.IsSuccess && res.IsNoDataFound == false)
                {
                    foreach (IProcessStateCaseStatusCheck chk in obj.ProcessStateCaseStatusChecks)
                    {
                        // When adding, every existing check is compared. When editing, the check
                        // with the same key as oOpen is skipped so a record being edited does not
                        // clash with itself.
                        if ((bAdd == false && chk.ProcessStateCaseStatusCheckKey != oOpen.ProcessStateCaseStatusCheckKey) || bAdd)
                        {
                            // The comparison ignores case. For example, adding "open" when a check
                            // holds "OPEN" is a duplicate.
                            if (((oOpen.CaseInfoStatus.Length == 0) && (chk.CaseInfoStatus.Length == 0)) ||
                                (oOpen.CaseInfoStatus.Length > 0 && chk.CaseInfoStatus.ToUpper() == oOpen.CaseInfoStatus.ToUpper()))
                            {
                                // The error Result replaces res, and the message goes on the same
                                // gcStatus column as the lookup message.
                                res = new Result(21, (ResultSeverity)ResultSeverityId.Error, "Found existing Open Case Status Check");


                                string sGridName = GetGridName("gOpenCheckTypeStatus");
                                string sCol = sGridName + "!gcStatus";

                                SetValidationMessage(sCol, "Found existing Open Case Status Code");
                                // Only the first duplicate is reported; the scan stops there.
                                break;
                            }
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Open Re-Inspection Fee Formula Popup
        /// </summary>
        /// <returns> Result </returns>
        public Welririx.Core.Result OnReInspectionFeeFormulaPopup()
        {
            // Stores the source control id in the session, then opens the formula popup with
            // OnReInspectionFeeFormulaPopupClosed as its close callback.
            Welririx.Core.Result res = Welririx.Core.Result.Success;

            // Popup, Context, Close Event
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            // The arguments after the callback are passed to the child applet as they stand; their
            // meaning is defined by that applet.
            res = CallChildApplet("Welririx.CDR.Use.UseFeeSetupCalcIDPopupApplet", new Welririx.UI.Web.Events.EventDelegate(OnReInspectionFeeFormulaPopupClosed), true, "Welririx.CDR.Use.UseApplication", "ReInspectionFeeFormula", -1, "Formula Popup", 0, 0, 0);
            return res;
        }


        //--------------------------------------------------------------------------
        // OnReInspectionFeeFormulaPopupClosed
        // Called when the re-inspection fee formula popup is closed, sets the
        // selected formula on the calling control and the inspection type grid
        // parameters: popup selection
        // returns: Result.Success
        //--------------------------------------------------------------------------
        public Welririx.Core.Result OnReInspectionFeeFormulaPopupClosed(params object[] val)
        {
            // Always returns Success. A parse failure on the selected key throws, since there is
            // no try block.
            Result res = Result.Success;

            string strCtrl = "";
            // The session entry is removed whether or not a usable selection comes back, so it
            // never outlives this close event.
            if (VContext.Session[SessionPopupSource] != null)
            {
                strCtrl = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
            }

            // Both a GridState selection and a non-empty source control id are required; otherwise
            // nothing is written.
            if (val != null && val.Length > 0 && val[0] is Welririx.UI.Web.Controls.GridState && (strCtrl != null && strCtrl != ""))
            {
                GridState grid = val[0] as Welririx.UI.Web.Controls.GridState;

                if (grid != null)
                {
                    if (grid.SelectedKey != null)
                    {
                        // SelectedKey must parse as an integer. Only keys above 1 are applied
                        // below; other values leave both controls unchanged.
                        int nKey = Int32.Parse(grid.SelectedKey.ToString());

                        // The display text comes from the "dispName" cell of the first selected
                        // row, so at least one selected row is required.
                        if (nKey > 1)
                        {

                            //Set display tbox
                            SetControlValue(strCtrl, grid.SelectedRows[0].Cells["dispName"].Value);

                            //Set ReInspectionFeeFormula value in the Inspection Type Grid
                            GridState oGridState = FindGridState("gridInspectionTypes");
                            if (oGridState != null)
                            {
                                // The key is written to the editor record of the inspection types
                                // grid, if that grid state is found.
                                oGridState.SetCellValue("_EDITOR_RECORD_", oGridState.Columns["gcReInspectionFeeFormulaKey"], nKey);
                            }
                        }
                    }
                }
            }

            return res;
        }

        //--------------------------------------------------------------------------
        // ReInspectionFeePopup
        // Opens the fee popup to select the re-inspection fee
        // returns: Result of opening the popup
        //--------------------------------------------------------------------------
        public Welririx.Core.Result ReInspectionFeePopup()
        {
            // Returns Success without opening anything if the fee type component cannot be
            // created.
            Welririx.Core.Result res = Welririx.Core.Result.Success;

            // The fee type is created only to carry the application type key into the fee popup as
            // its argument.
            Welririx.CDR.Use.IFeeType feeType = (Welririx.CDR.Use.IFeeType)ServerApplication.NewComponent("Welririx.CDR.Use.FeeType", null, CurrentUser);

            if (feeType != null)
            {
                // When no inspection type collection is registered, the fee type is passed without
                // an application type key set from it.
                IInspectionTypeCollection oEntCol = (IInspectionTypeCollection)CompList.GetByID(m_InspTypeCollCompId);

                //Get applicationType key to match
                if (oEntCol != null)
                {
                    feeType.ApplicationType.ApplicationTypeKey = oEntCol.ApplicationType;
                }

                // Popup, Context, Close Event
                VContext.Session[SessionPopupSource] = VContext.SourceID;
                // The session holds the source id before the popup opens.
                // ReInspectionFeePopupClosed does not read or remove it.
                res = CallChildApplet("Welririx.CDR.Use.UseFeeDescPopupApplet", new Welririx.UI.Web.Events.EventDelegate(ReInspectionFeePopupClosed), feeType);
            }

            return res;
        }

        /// <summary>
        /// Called when the fee popup form is closed.
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Welririx.Core.Result ReInspectionFeePopupClosed(params object[] val)
        {
            // Copies the key, description and code of the chosen fee into the inspection types
            // editor record. Always returns Success.
            Result res = Result.Success;

            //Find grid
            GridState oGridState = FindGridState("gridInspectionTypes");

            // The target grid is looked up before the selection is checked. Each copy below also
            // requires that grid to be found.
            if (val != null && val.Length > 0 && val[0] is Welririx.UI.Web.Controls.GridState)
            {
                Welririx.UI.Web.Controls.GridState grid = val[0] as Welririx.UI.Web.Controls.GridState;
                if (grid != null)
                {
                    if (grid.SelectedRows.Count > 0)
                    {
                        // With several selected rows, each row's values overwrite the previous
                        // ones, so the last row wins.
                        foreach (GridState.GridRow row in grid.SelectedRows)
                        {
                            foreach (GridState.GridCell gridCell in row.Cells)
                            {
                                if (gridCell.Column.ID != null)
                                {
                                    //Get FeeID
                                    if (gridCell.Column.Bind.CompareTo("FeeType.FeeTypeKey") == 0)
                                    {
                                        // The key must parse as an integer, or this method throws;
                                        // only keys above 1 are copied.
                                        int nFeeTypeKey = Int32.Parse(gridCell.Value.ToString());

                                        //Set Fee Key
                                        if (nFeeTypeKey > 1 && oGridState != null)
                                        {
                                            oGridState.SetCellValue("_EDITOR_RECORD_", oGridState.Columns["gcReInspectionFeeKey"], nFeeTypeKey);
                                        }
                                    }
                                    //Get Fee Name
                                    else if (gridCell.Column.Bind.CompareTo("FeeType.FeeLibraryType.FeeDescription") == 0)
                                    {
                                        // The description is copied as the cell's ToString text; a
                                        // null cell value throws here.
                                        string str = gridCell.Value.ToString();
                                        if (str != null && oGridState != null)
                                        {
                                            oGridState.SetCellValue("_EDITOR_RECORD_", oGridState.Columns["gcReInspectionFee"], str);
                                        }
                                    }
                                    //Get Fee Code
                                    else if (gridCell.Column.Bind.CompareTo("FeeType.FeeLibraryType.FeeCode") == 0)
                                    {
                                        // The fee code is copied the same way as the description,
                                        // into the gcReInspectionFeeCode column.
                                        string str = gridCell.Value.ToString();
                                        if (str != null && oGridState != null)
                                        {
                                            oGridState.SetCellValue("_EDITOR_RECORD_", oGridState.Columns["gcReInspectionFeeCode"], str);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }

            return res;
        }

    }
} // end of Welririx.CDR.Use
