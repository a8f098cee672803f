using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;

using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use
{
    public partial class UseProcessManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
    {
        #region Applet Command Handler Methods ("On...")

        /// <summary>
        /// Opens the appropriate detail or collection grid to show the 
        /// data represented by the selected node.
        /// Mostly called as a handler of node-opening commands for various tree nodes
        /// </summary>
        public bool LoadApplicationTypes(string nodeID)
        {
            // This is true once a node branch has run, even if creating the component failed and a
            // message box was shown. It stays false for an unknown prefix or when an exception is
            // caught.
            bool fLoaded = false;
            try
            {
                TreeSelectionState selectedState = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (selectedState == null)
                    return fLoaded;

                string treeNodeId = selectedState.ActionNodeId;

                // check for node commands:
                if (treeNodeId != null)
                {
                    // get application component
                    IApplicationType applType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);

                    // is it a Contractor License Tree Node?
                    if (treeNodeId.StartsWith("LCAT_"))
                    {
                        // LoadContractorLicensesGrid sets fLoaded itself through its out
                        // parameter, so this branch does not assign it.
                        LoadContractorLicensesGrid(nodeID, true, out fLoaded);
                    }
                    // is it an Inspection Type Tree Node?
                    else if (treeNodeId.StartsWith("ICAT_"))
                    {
                        // get the inspection collection component
                        //
                        IInspectionTypeCollection inspTypeColl = (IInspectionTypeCollection)CompList.GetByID(m_InspTypeCollCompId);
                        // An existing collection is reused after Clear, so a reload does not mix
                        // in rows from the previously selected application type. Otherwise a new
                        // one is created and registered under the same id for later requests.
                        if (inspTypeColl != null)
                        {
                            inspTypeColl.Clear();
                        }
                        else
                        {
                            inspTypeColl = (IInspectionTypeCollection)ServerApplication.NewComponent("Welririx.CDR.Use.InspectionTypeCollection", null, CurrentUser);
                            CompList.Add(inspTypeColl, m_InspTypeCollCompId);
                        }

                        if (inspTypeColl != null)
                        {
                            // set the ProcessState to Inspections
                            SaveStateValue("PROCESSSTATE", "Inspections");

                            // get the application type no. from the clicked node
                            //
                            int nApplType = Convert.ToInt32(treeNodeId.Substring(5, treeNodeId.LastIndexOf("@AT") - 5));
                            inspTypeColl.ApplicationType = nApplType;
                            // The shared application type key is kept in step with the collection
                            // so that grid add-ons can read the selected type from it.
                            applType.ApplicationTypeKey = nApplType;

                            inspTypeColl.Load();

                            SwapView("uccTypes", PagePath + "/UseInspectionTypesGridAddOn.ascx", out CmdSwapView swapViewCmd);

                        }
                        else
                        {
                            OpenMessageBox(@"Failed to create InspectionTypeCollection component.");
                        }
                        fLoaded = true;
                    }
                    // is it an Inspection Schedule Tree Node?
                    else if (treeNodeId.StartsWith("SCAT_"))
                    {
                        // get the Inspection Schedule Collection component
                        //
                        IPeriodicInspectionScheduleSetupCollection inspScheduleSetupColl = (IPeriodicInspectionScheduleSetupCollection)CompList.GetByID(m_InspectionScheduleSetupCollCompId);
                        if (inspScheduleSetupColl != null)
                        {
                            inspScheduleSetupColl.Clear();
                        }
                        else
                        {
                            inspScheduleSetupColl = (IPeriodicInspectionScheduleSetupCollection)ServerApplication.NewComponent("Welririx.CDR.Use.PeriodicInspectionScheduleSetupCollection", null, CurrentUser);
                            CompList.Add(inspScheduleSetupColl, m_InspectionScheduleSetupCollCompId);
                        }

                        if (inspScheduleSetupColl != null)
                        {
                            // set the ProcessState to InspectionSchedule
                            SaveStateValue("PROCESSSTATE", m_InspectionScheduleSetupCompId);

                            // get the application type no. from the clicked node
                            //
                            int nApplType = Convert.ToInt32(treeNodeId.Substring(5, treeNodeId.LastIndexOf("@AT") - 5));
                            inspScheduleSetupColl.ApplicationType = nApplType;
                            applType.ApplicationTypeKey = nApplType;

                            inspScheduleSetupColl.Load();

                            SwapView("uccTypes", PagePath + "/UseInspectionSchedulesGridAddOn.ascx", out CmdSwapView swapViewCmd);

                        }
                        else
                        {
                            OpenMessageBox(@"Failed to create PeriodicInspectionScheduleSetupCollection component.");
                        }
                        fLoaded = true;
                    }
                    // is it an Review Type Tree Node?
                    else if (treeNodeId.StartsWith("PCAT_"))
                    {
                        // get the review collection component
                        //
                        IReviewTypeCollection reviewTypeColl = (IReviewTypeCollection)CompList.GetByID(m_ReviewTypeCollCompId);
                        if (reviewTypeColl != null)
                        {
                            reviewTypeColl.Clear();
                        }
                        else
                        {
                            reviewTypeColl = (IReviewTypeCollection)ServerApplication.NewComponent("Welririx.CDR.Use.ReviewTypeCollection", null, CurrentUser);
                            CompList.Add(reviewTypeColl, m_ReviewTypeCollCompId);
                        }

                        if (reviewTypeColl != null)
                        {
                            // set the ProcessState to Reviews
                            SaveStateValue("PROCESSSTATE", "Reviews");

                            // get the application type no. from the clicked node
                            //
                            int nApplType = Convert.ToInt32(treeNodeId.Substring(5, treeNodeId.LastIndexOf("@AT") - 5));
                            reviewTypeColl.ApplicationType = nApplType;
                            applType.ApplicationTypeKey = nApplType;
                            

                            reviewTypeColl.Load();

                            // add to "compList".. at first refresh not all components is shown
                            // refresh all all component is in state!!.....
                            CompList.Add(reviewTypeColl, m_ReviewTypeCollCompId);

                            SwapView("uccTypes", PagePath + "/UseReviewTypesGridAddOn.ascx", out CmdSwapView swapViewCmd);

                        }
                        else
                        {
                            OpenMessageBox(@"Failed to create InspectionTypeCollection component.");
                        }
                        fLoaded = true;
                    }
                    // is it an Constraint Type Tree Node?
                    else if (treeNodeId.StartsWith("CSCAT_"))
                    {
                        // fLoaded is set by LoadConstraintsGrid through its out parameter.
                        LoadConstraintsGrid(nodeID, true, out fLoaded);
                    }
                    // is it a Condition Type Tree Node?
                    else if (treeNodeId.StartsWith("CCAT_"))
                    {
                        // get the condition collection component
                        //
                        IConditionTypeCollection conditionTypeColl = (IConditionTypeCollection)CompList.GetByID(m_ConditionTypeCollCompId);
                        if (conditionTypeColl != null)
                        {
                            conditionTypeColl.Clear();
                        }
                        else
                        {
                            conditionTypeColl = (IConditionTypeCollection)ServerApplication.NewComponent("Welririx.CDR.Use.ConditionTypeCollection", null, CurrentUser);
                            CompList.Add(conditionTypeColl, m_ConditionTypeCollCompId);
                        }
                        if (conditionTypeColl != null)
                        {
                            // set the ProcessState to Conditions
                            SaveStateValue("PROCESSSTATE", "Conditions");

                            // get the application type no. from the clicked node
                            //
                            int nApplType = Convert.ToInt32(treeNodeId.Substring(5, treeNodeId.LastIndexOf("@AT") - 5));
                            conditionTypeColl.ApplicationType = nApplType;
                            applType.ApplicationTypeKey = nApplType;

                            conditionTypeColl.Load();

                            // add to "compList".. at first refresh not all components is shown
                            // refresh all all component is in state!!.....
                            CompList.Add(conditionTypeColl, m_ConditionTypeCollCompId);

                            SwapView("uccTypes", PagePath + "/UseConditionTypesGridAddOn.ascx", out CmdSwapView swapViewCmd);

                        }
                        else
                        {
                            OpenMessageBox(@"Failed to create ConditionTypeCollection component.");
                        }
                        fLoaded = true;
                    }
                    // is it a Fee Category Tree Node?
                    else if (treeNodeId.StartsWith("PF_"))
                    {
                        // get the process state no. from the clicked node
                        //
                        int ProcessState = Convert.ToInt32(treeNodeId.Substring(3, treeNodeId.IndexOf("*") - 3));
                        int nStart = (treeNodeId.IndexOf("*") + 1);
                        // The application type runs from just after the first "*" up to the first
                        // "@". In "PF_4*17@X", nStart = 5 and the length is 7 - 5 = 2, so the
                        // value is "17".
                        int nAppType = Convert.ToInt32(treeNodeId.Substring(nStart, treeNodeId.IndexOf("@") - nStart));

                        // The key is set before Load because Load fetches the application type for
                        // whatever key is current.
                        applType.ApplicationTypeKey = nAppType;
                        applType.Load();
                        ((IFeeTypeCollectionBase)applType.FeeTypes).AddOnProcessState = ProcessState;
                        applType.FeeTypes.Load();

                        // load FeeSchedules Grid Data For Either Application Types if there are any for this tree node..
                        //
                        // Note: when the grid is being displayed, it looks at the "GridState" object and renders it
                        SwapView("uccTypes", PagePath + "/UseFeeTypesGrid.ascx", out CmdSwapView swapViewCmd);
                        fLoaded = true;
                    }
                    // is it a Finance AddOn Tree Node?
                    else if (treeNodeId.StartsWith("AF_"))
                    {
                        // reload the application type
                        //
                        applType.Clear();
                        // This reads ActionNodeId straight from selectedState, which is the same
                        // string as treeNodeId. The key runs from after "AF_" up to the first "@",
                        // so "AF_9@Y" gives 9.
                        applType.ApplicationTypeKey = Convert.ToInt32(selectedState.ActionNodeId.Substring(3, selectedState.ActionNodeId.IndexOf("@") - 3));
                        applType.Load();
                        SwapView("uccTypes", PagePath + "/UseFeeTypesGridAddOn.ascx", out CmdSwapView swapViewCmd);
                        fLoaded = true;
                    }
                    // is it a Status Code Tree Node?
                    else if (treeNodeId.StartsWith("CSAT_"))
                    {
                        // Clear runs before the new key is set so that no fields from the
                        // previously loaded type remain after Load.
                        applType.Clear();
                        applType.ApplicationTypeKey = Convert.ToInt32(treeNodeId.Substring(5, treeNodeId.LastIndexOf("@AT") - 5));
                        applType.Load();

                        // The application type is registered again under its id after reloading.
                        CompList.Add(applType, m_AppTypeCompId);

                        SwapView("uccTypes", PagePath + "/UseStatusCodesGrid.ascx", out CmdSwapView swapViewCmd);

                        fLoaded = true;
                    }
                    // is it a Violation Tree Node?
                    else if (treeNodeId.StartsWith("VCAT_"))
                    {
                        // Both the violation group and its collection are fetched or created under
                        // their own ids. Only the collection gates the rest of this branch.
                        IInspectionTypeCodeViolationGroupCollection inspTypeCodeViolationGroupColl =
                            (IInspectionTypeCodeViolationGroupCollection)CompList.GetByID(m_InspTypeCVGroupCollId);
                        IInspectionTypeCodeViolationGroup inspTypeCodeViolationGroup =
                            (IInspectionTypeCodeViolationGroup)CompList.GetByID(m_InspTypeCVGroupId);
                        if (inspTypeCodeViolationGroup != null)
                        {
                            inspTypeCodeViolationGroup.Clear();
                        }
                        else
                        {
                            inspTypeCodeViolationGroup = (IInspectionTypeCodeViolationGroup)ServerApplication.NewComponent("Welririx.CDR.Use.InspectionTypeCodeViolationGroup", null, CurrentUser);
                            CompList.Add(inspTypeCodeViolationGroup, m_InspTypeCVGroupId);
                        }
                        if (inspTypeCodeViolationGroupColl != null)
                        {
                            inspTypeCodeViolationGroupColl.Clear();
                        }
                        else
                        {
                            inspTypeCodeViolationGroupColl = (IInspectionTypeCodeViolationGroupCollection)ServerApplication.NewComponent("Welririx.CDR.Use.InspectionTypeCodeViolationGroupCollection", null, CurrentUser);
                            CompList.Add(inspTypeCodeViolationGroupColl, m_InspTypeCVGroupCollId);
                        }
                        if (inspTypeCodeViolationGroupColl != null)
                        {
                            // set the ProcessState to InspectionTypeCodeViolationGroups
                            SaveStateValue("PROCESSSTATE", "InspectionTypeCodeViolationGroups");

                            // get the application type no. from the clicked node
                            //
                            int nAppType = Convert.ToInt32(treeNodeId.Substring(5, treeNodeId.LastIndexOf("@AT") - 5));
                            // The selected application type key is saved in state as well, for
                            // handlers that run on later requests.
                            SaveStateValue("AppTypeKey", nAppType);

                            // Here the load is by an explicit application type argument, rather
                            // than by setting a property and calling Load.
                            inspTypeCodeViolationGroupColl.LoadByAppType(nAppType);
                            applType.ApplicationTypeKey = nAppType;

                            CompList.Add(inspTypeCodeViolationGroupColl, m_InspTypeCVGroupCollId);

                            SwapView("uccTypes", PagePath + "/UseInspectionTypeCodeViolationGrid.ascx", out CmdSwapView swapViewCmd);
                        }
                        else
                        {
                            OpenMessageBox(@"Failed to create InspectionTypeCodeViolationGroupCollection component.");
                        }
                        fLoaded = true;
                    }
                    // is it a Reiew Violation Tree Node?
                    else if (treeNodeId.StartsWith("RCAT_"))
                    {
                        IReviewTypeCodeViolationGroupCollection reviewTypeCodeViolationGroupColl =
                            (IReviewTypeCodeViolationGroupCollection)CompList.GetByID(m_ReviewTypeCVGroupCollId);
                        IReviewTypeCodeViolationGroup reviewTypeCodeViolationGroup =
                            (IReviewTypeCodeViolationGroup)CompList.GetByID(m_ReviewTypeCVGroupId);
                        if (reviewTypeCodeViolationGroup != null)
                        {
                            reviewTypeCodeViolationGroup.Clear();
                        }
                        else
                        {
                            reviewTypeCodeViolationGroup = (IReviewTypeCodeViolationGroup)ServerApplication.NewComponent("Welririx.CDR.Use.ReviewTypeCodeViolationGroup", null, CurrentUser);
                            CompList.Add(reviewTypeCodeViolationGroup, m_ReviewTypeCVGroupId);
                        }
                        if (reviewTypeCodeViolationGroupColl != null)
                        {
                            reviewTypeCodeViolationGroupColl.Clear();
                        }
                        else
                        {
                            reviewTypeCodeViolationGroupColl = (IReviewTypeCodeViolationGroupCollection)ServerApplication.NewComponent("Welririx.CDR.Use.ReviewTypeCodeViolationGroupCollection", null, CurrentUser);
                            CompList.Add(reviewTypeCodeViolationGroupColl, m_ReviewTypeCVGroupCollId);
                        }
                        if (reviewTypeCodeViolationGroupColl != null)
                        {
                            // set the ProcessState to ReviewTypeCodeViolationGroups
                            SaveStateValue("PROCESSSTATE", "ReviewTypeCodeViolationGroups");

                            // get the application type no. from the clicked node
                            //
                            int nAppType = Convert.ToInt32(treeNodeId.Substring(5, treeNodeId.LastIndexOf("@AT") - 5));
                            SaveStateValue("AppTypeKey", nAppType);

                            reviewTypeCodeViolationGroupColl.LoadByAppType(nAppType);
                            applType.ApplicationTypeKey = nAppType;

                            CompList.Add(reviewTypeCodeViolationGroupColl, m_ReviewTypeCVGroupCollId);

                            SwapView("uccTypes", PagePath + "/UseReviewTypeCodeViolationGrid.ascx", out CmdSwapView swapViewCmd);
                        }
                        else
                        {
                            OpenMessageBox(@"Failed to create ReviewTypeCodeViolationGroupCollection component.");
                        }
                        fLoaded = true;
                    }
                }
                else
                {
                    // A null ActionNodeId means no node command was given, so the top-level
                    // application types grid is shown.
                    SwapView("uccTypes", PagePath + "/UseApplicationTypesGrid.ascx", out CmdSwapView swapViewCmd);
                }
            }
            catch (Exception e)
            {
                // Any failure, including a malformed node id, is shown to the user here, and the
                // method returns the current fLoaded value.
                OpenErrorBox(e);
            }
            return fLoaded;
        }

        /// <summary>
        /// Occurs when the Formula has been selected and the popup is closed
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Result FeeConditionFormulaPopupClosed(params object[] val)
        {
            // return var
            string controlval = "";
            IFeeType feeType = (IFeeType)CompList.GetByID(m_FeeType);

            // The id of the source control was stored in session when the popup opened. It is
            // removed here so that a later popup does not reuse it.
            if (VContext.Session[SessionPopupSource] != null)
            {
                controlval = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
            }

            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                GridState state = val[0] as GridState;
                if (state != null && state.SelectedKey != null)
                {
                    // SelectedKey must parse as an integer, or int.Parse throws. No catch is
                    // present in this method.
                    int selectionID = int.Parse(state.SelectedKey.ToString());

                    // Only ids greater than 1 are applied to the formula. Smaller ids still update
                    // the display text below.
                    if (selectionID > 1)
                    {
                        if (feeType != null)
                        {
                            feeType.AddOnConditionFormula.HandlerKey = selectionID;
                        }
                    }

                    if (controlval != null)
                    {
                        // This assumes at least one selected row with a "dispName" cell. It
                        // returns the result of SetControlValue instead of Success.
                        return SetControlValue(controlval, state.SelectedRows[0].Cells["dispName"].Value.ToString());
                    }
                }
            }

            return Result.Success;


        }

        /// <summary>
        /// Occurs when the select for a Formula is clicked. This will pop up
        /// a window to allow for the selection.
        /// </summary>
        /// <returns></returns>
        public Result OnFeeConditionFormulaPopup()
        {
            Result result = Result.Success;

            // This must be stored before the popup opens, because the close callback reads and
            // removes this session entry.
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            result = CallChildApplet("Welririx.CDR.Use.UseFeeSetupCalcIDPopupApplet",
                        new Welririx.UI.Web.Events.EventDelegate(FeeConditionFormulaPopupClosed),
                        true,
                        "Welririx.CDR.Use.UseApplication",
                        "AddOnCondition",
                        -1,

                        "Formula Popup", 6856, 6857, 6858);

            return result;
        }

        /// <summary>
        /// Calls the formula popup to update the "Formula Used to Compute the QtyCalculationID".
        /// </summary>
        /// <returns></returns>
        public Result OnFeeQtyCalcIDPopup()
        {
            Result result = Result.Success;

            VContext.Session[SessionPopupSource] = VContext.SourceID;

            result = CallChildApplet("Welririx.CDR.Use.UseFeeSetupCalcIDPopupApplet",
                        new Welririx.UI.Web.Events.EventDelegate(FeeSetupCalcIDPopupClosed),
                        "Welririx.CDR.Use.UseApplication",
                        "CalcQuantity",
                        "Formula Popup", 6860, 6861, 6862);

            return result;
        }

        /// <summary>
        /// Occurs when the Formula has been selected and the popup is closed
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Result FeeSetupCalcIDPopupClosed(params object[] val)
        {
            // return var
            string controlval = "";
            IFeeType feeType = (IFeeType)CompList.GetByID(m_FeeType);

            if (VContext.Session[SessionPopupSource] != null)
            {
                controlval = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
            }

            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                GridState state = val[0] as GridState;
                if (state != null && state.SelectedKey != null)
                {
                    int selectionID = int.Parse(state.SelectedKey.ToString());

                    if (selectionID > 1)
                    {
                        if (feeType != null)
                        {
                            // controlval is "" when no session entry existed, so it falls through
                            // to the ValueFormula branch.
                            if (controlval.EndsWith("QtyCalcID"))
                            {
                                feeType.QuantityFormula.HandlerKey = selectionID;
                            }
                            else if (controlval.EndsWith("BalanceCalcID"))
                            {
                                feeType.MinimumBalanceFormula.HandlerKey = selectionID;
                            }
                            else
                            {
                                feeType.ValueFormula.HandlerKey = selectionID;
                            }
                        }
                    }

                    if (controlval != null)
                    {
                        return SetControlValue(controlval, state.SelectedRows[0].Cells["dispName"].Value.ToString());
                    }
                }
            }
            return Result.Success;
        }

        /// <summary>
        /// Calls the Fee Setup Value Calc Selection to update the Fee Setup Value Calc Id Controls
        /// </summary>
        /// <returns></returns>
        public Result OnFeeValueCalcIDPopup()
        {
            Result result = Result.Success;

            VContext.Session[SessionPopupSource] = VContext.SourceID;
            result = CallChildApplet("Welririx.CDR.Use.UseFeeSetupCalcIDPopupApplet",
                        new Welririx.UI.Web.Events.EventDelegate(FeeSetupCalcIDPopupClosed),
                        "Welririx.CDR.Use.UseApplication",
                        "CalcValue",
                        "Formula Popup", 6864, 6865, 6866);

            return result;
        }

        /// <summary>
        /// method to Pop Up Qty Value Fields based on Selection in the Applet
        /// </summary>
        public void OnFeeQtySelect()
        {
            string ctrlId = null;
            string scrlValue = null;

            System.Collections.IDictionaryEnumerator enumerator = VContext.ControlValues.GetEnumerator();

            if (enumerator != null)
            {
                while (enumerator.MoveNext())
                {
                    ctrlId = enumerator.Key.ToString();

                    if (ctrlId.EndsWith("ddbFeeQty"))
                    {
                        scrlValue = enumerator.Value.ToString();

                        if (scrlValue.CompareTo("QtyDecimalValue") == 0)
                        {
                            //Pop Up The CtrlQtyValue
                            SwapView("uccQtySwap", PagePath + "/UseFeeSetupQty.ascx");
                        }
                        else if (scrlValue.CompareTo("QtyCalculationID") == 0)
                        {
                            SwapView("uccQtySwap", PagePath + "/UseFeeSetupQtyCalcID.ascx");
                        }
                        // Only the first matching control is handled. Enumeration order decides
                        // which one that is if several match.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// method to Pop Up Value Fields based on Selection in the Applet
        /// </summary>
        public void OnFeeValueSelect()
        {
            string ctrlId = null;
            string scrlValue = null;

            System.Collections.IDictionaryEnumerator enumerator = VContext.ControlValues.GetEnumerator();

            if (enumerator != null)
            {
                while (enumerator.MoveNext())
                {
                    ctrlId = enumerator.Key.ToString();

                    if (ctrlId.EndsWith("ddbFeeValue"))
                    {
                        scrlValue = enumerator.Value.ToString();

                        if (scrlValue.CompareTo("ValDecimalValue") == 0)
                        {
                            //Pop Up The CtrlValue
                            SwapView("uccValueSwap", PagePath + "/UseFeeSetupValue.ascx");
                        }
                        else if (scrlValue.CompareTo("ValCalculationID") == 0)
                        {
                            SwapView("uccValueSwap", PagePath + "/UseFeeSetupValueCalcID.ascx");
                        }
                        break;
                    }
                }
            }
        }


        #endregion Applet Command Handler Methods ("On...")

        #region Utility Methods

        /// <summary>
        /// This function loads the FeeSchedules Child Nodes for Parent "Fee Schedule" Node
        /// </summary>
        /// <param name="NodeId"></param>
        /// <returns></returns>
        private Result LoadFeeSchedules(String NodeId)
        {
            Result result = Result.Success;
            DataSet ds = null;
            Page.AddCommand(new CmdResetNode(m_PROCESSMANAGER_TREE_ID, NodeId));
            IFeeGroup feeGroup = (IFeeGroup)NewComponent("Welririx.CDR.Use.FeeGroup");
            result = feeGroup.GetFeeGroupsByApplicationType(ref ds, "");
            if (result.IsSuccess && result != Result.NoDataFound)
                foreach (DataRow dr in ds.Tables[0].Rows)
                    AddFeeGroupTreeCommands(((string)dr[1]).Length > 0 ? dr[0] + " - " + dr[1] : (string)dr[0], (string)dr[0]);
            return result;
        }

        /// <summary>
        /// Check if there are any Fee Nodes in this Group
        /// </summary>
        /// <param name="sGroupCode"></param>
        /// <returns>bool</returns>
        private bool CheckFeeNodes(String sGroupCode)
        {
            bool bRepeat = false;
            Result result = Result.Success;

            try
            {
                // Get Fee Group Info
                IFeeTypeCollection feeType = (IFeeTypeCollection)NewComponent("Welririx.CDR.Use.FeeTypeCollection", CurrentUser);

                if (feeType == null)
                {
                    OpenMessageBox(@"Failed to create FeeTypeCollection component.");
                    return bRepeat;
                }

                // Extract the Fee Schedule Data
                feeType.FeeGroup = sGroupCode.EndsWith("@FS") ? sGroupCode.Substring(0, sGroupCode.Length - 3) : sGroupCode;
                result = feeType.Load();

                if (result.IsSuccess && result != Result.NoDataFound)
                {
                    bRepeat = true;
                }
            }
            catch (Exception exp)
            {
                OpenErrorBox(exp);
            }

            return bRepeat;
        }

        /// <summary>
        /// This function Adds a Node to a Tree Control
        /// </summary>
        /// <param name="strGroup">Fee Schedule Group </param>
        private void AddFeeGroupTreeCommands(String strGroup, String sNodeId)
        {
            Result result = Result.Success;
            bool bHasFeeTypes = CheckFeeNodes(sNodeId);

            String sGroupNodeId = sNodeId + "@FS";
            string nodeDescription = strGroup;
            TreeNodeWeb oTreeNode = new TreeNodeWeb(sGroupNodeId, nodeDescription);

            //Right-Click: Create Group Folder
            MenuCommand oMenuItem = null;

            oMenuItem = new MenuCommand(CreateFeeGroupDisplayText, CreateFeeGroupHandler);
            oMenuItem.ViewAccessId = CreateFeeGroupAccessID;
            oTreeNode.ContextMenu.Add(oMenuItem);
            //Right-Click: Open Group Folder
            oMenuItem = new MenuCommand(OpenFeeGroupDisplayText, "OnUpdateFeeGroup");
            oMenuItem.ViewAccessId = OpenFeeGroupAccessID;
            oTreeNode.ContextMenu.Add(oMenuItem);
            //Right-Click: Delete Group Folder
            oMenuItem = new MenuCommand(DeleteFeeGroupDisplayText, DeleteFeeGroupHandler);
            oMenuItem.ViewAccessId = DeleteFeeGroupAccessID;
            oTreeNode.ContextMenu.Add(oMenuItem);

            // Check to see if there are items in this group
            if (!bHasFeeTypes)
            {
                //Right-Click: Rename Group Folder
                oMenuItem = new MenuCommand(RenameFeeGroupDisplayText, "OnUpdateFeeGroup");
                oMenuItem.ViewAccessId = RenameFeeGroupAccessID;
                oTreeNode.ContextMenu.Add(oMenuItem);
                //Right-Click: Create Type Folder
                oMenuItem = new MenuCommand(CreateFeeTypeDisplayText, CreateFeeTypeHandler);
                oMenuItem.ViewAccessId = CreateFeeTypeAccessID;
                oTreeNode.ContextMenu.Add(oMenuItem);
            }
            else
            {
                //Right-Click: Create Type Folder
                oMenuItem = new MenuCommand(CreateFeeTypeDisplayText, CreateFeeTypeHandler);
                oMenuItem.ViewAccessId = CreateFeeTypeAccessID;
                oTreeNode.ContextMenu.Add(oMenuItem);
            }

            oTreeNode.IconUrl = "none";

            //Add TreeNode
            result += Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, m_FEESCHEDULES_ID, oTreeNode));

            // An empty group is marked as having no more children, so the tree shows no expand
            // placeholder.
            if (!bHasFeeTypes)    // Send command for creating a blank input for entering group no.
            {
                // Send command for creating a blank input for entering group no.
                Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, sGroupNodeId));
            }
        }

        /// <summary>
        /// This function Adds a Node to a Tree Control
        /// </summary>
        /// <param name="strGroup">Fee Schedule Group </param>
        /// <param name="strFeeTypeDesc">Fee Schedule Type No </param>
        /// <param name="nFeeTypeKey">Fee Schedule Type No </param>
        private void AddFeeTypeTreeCommands(String strGroup, String strFeeTypeDesc, int nFeeTypeKey)
        {
            string nodeId = nFeeTypeKey.ToString();
            TreeNodeWeb oTreeNode = new TreeNodeWeb(nodeId, strFeeTypeDesc);

            //Right-Click: Edit Type Folder
            MenuCommand oMenuItem = null;
            oMenuItem = new MenuCommand(EditFeeTypeDisplayText, EditFeeTypeHandler);
            oMenuItem.ViewAccessId = EditFeeTypeAccessID;
            oTreeNode.ContextMenu.Add(oMenuItem);
            //Right-Click: Delete Type Folder
            oMenuItem = new MenuCommand(DeleteFeeTypeDisplayText, DeleteFeeTypeHandler);
            oMenuItem.ViewAccessId = DeleteFeeTypeAccessID;
            oTreeNode.ContextMenu.Add(oMenuItem);

            oTreeNode.IconUrl = "none";

            //Add TreeNode
            Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, strGroup, oTreeNode));

            // Send command for creating a blank input for entering code and description
            Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, nodeId));
        }

        /// <summary>
        /// This function loads the FeeSchedules and uses the returned dataset to populate the parent nodes.
        /// </summary>
        /// <param name="strNodeId"></param>
        /// <returns></returns>
        private Result GetFeeScheduleChildNodes(String strNodeId)
        {
            Result result = Result.Success;

            try
            {
                // This clears any existing children before reloading, so a repeat expand does not
                // duplicate nodes.
                Page.AddCommand(new CmdResetNode(m_PROCESSMANAGER_TREE_ID, strNodeId));

                IFeeTypeCollection feeType = (IFeeTypeCollection)NewComponent("Welririx.CDR.Use.FeeTypeCollection", CurrentUser);
                if (feeType == null)
                {
                    OpenMessageBox(@"Failed to create FeeTypeCollection component.");
                }
                else
                {
                    DataSet ds = null;
                    string sID = strNodeId.Substring(3, strNodeId.LastIndexOf("@") - 3);
                    IFeeGroup feeschedule = (IFeeGroup)NewComponent("Welririx.CDR.Use.FeeGroup");
                    if (feeschedule != null)
                    {
                        // Get Fee Schedules LIST from Backend that matches the selected Application Type and KEY
                        //
                        result = feeschedule.GetFeeGroupsByApplicationType(ref ds, sID);
                        if (result.IsSuccess && result != Result.NoDataFound)
                        {
                            if (ds != null)
                            {
                                DataTable dtbl = ds.Tables[0];

                                // Read all of the group content rows
                                foreach (DataRow dr in dtbl.Rows)
                                {
                                    string sCode = "";
                                    string sDesc = "";
                                    if (dr[0] != DBNull.Value) sCode = (string)dr[0];
                                    if (dr[1] != DBNull.Value) sDesc = (string)dr[1];
                                    TreeNodeWeb oTreeNode = new TreeNodeWeb(sCode + "@FS" + sID, sDesc.Length > 0 ? sCode + " - " + sDesc : sCode);
                                    oTreeNode.IconUrl = "none";
                                    Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, strNodeId, oTreeNode));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                OpenErrorBox(exp);
            }

            return result;
        }

        /// <summary>
        /// Check if the specified fee type is being used
        /// </summary>
        /// <param name="TypeKey"></param>
        private Result IsFeeTypeInUse(int TypeKey, int ProductFamily, out string message)
        {
            Result result = Result.Success;
            bool use = false;
            string compName = "";
            message = "";

            //Check Fee table to see if it is associated with a fee
            IFeeCollection coll = (IFeeCollection)NewComponent("Welririx.CDR.FeeCollection");
            result = coll.LoadByFeeType(TypeKey, ProductFamily);
            // The count is tested even if the load failed, but a failure still blocks the later
            // checks through result.IsSuccess.
            if (coll.Count > 0)
            {
                compName = LoadLocalString("Fees");
                use = true;
            }

            //Check ProcessStateFeeStatusCheckCollection table to see if it is associated with a fee
            if (result.IsSuccess && !use)
            {
                IProcessStateFeeStatusCheckCollection coll1 = NewComponent<IProcessStateFeeStatusCheckCollection>();
                coll1.FeeType = TypeKey;
                result = coll1.Load();
                if (coll1.Count > 0)
                {
                    compName = LoadLocalString("FeeStatusChecks");
                    use = true;
                }
            }

            //Check InspectionType table to see if it is associated with a fee
            if (result.IsSuccess && !use)
            {
                IInspectionTypeCollection coll2 = NewComponent<IInspectionTypeCollection>();
                // Inspection types count as users of the fee type through their maximum inspection
                // fee field.
                coll2.MaximumInspectionFee = TypeKey;
                result = coll2.Load();
                if (coll2.Count > 0)
                {
                    compName = LoadLocalString("InspectionTypes");
                    use = true;
                }
            }

            if (result.IsSuccess)
            {
                if (use)
                {
                    message = LoadLocalString("CannotDeleteFeeTypeMessage", compName);
                }
            }

            return result;
        }

        #endregion Utility Methods
    }
}
