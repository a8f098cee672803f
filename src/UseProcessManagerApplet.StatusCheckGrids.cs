/*
 * Handles the status-check grids of the use process manager applet: choosing a check type through
 * a popup, swapping the grid view to match the check type, and adding, updating and deleting the
 * status-check rows behind those grids. Each handler reads the current status check from CompList
 * by m_UseProcessStateStatusCheck and branches on its CheckType, so that one component drives the
 * popup, the view swap and the grid edits. Edits take one of two paths. When the parent check is
 * loaded, rows are written to the database inside a transaction on a child component and the
 * in-memory collection is updated alongside. Otherwise only the in-memory collection changes. The
 * popup flow depends on call order: OnUseProcessStateCheckTypesPopup stores the source control ID
 * in session, and AllCheckTypePopupClosed reads and removes it.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Search;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use
{
	public partial class UseProcessManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
	{

        #region

        /// <summary>
        /// Opens the popup that lists condition, inspection or review types for the current check,
        /// with AllCheckTypePopupClosed as the callback that receives the selection. Any other
        /// check type opens nothing, and the method returns Success.
        /// </summary>
        public Result OnUseProcessStateCheckTypesPopup()
        {
            Result rs = Result.Success;

            // Popup arguments by position: index 0 opens the popup for edit, and index 1 is filled
            // below with the application type key. Index 1 stays null when no process state is
            // found in CompList.
            var vParameters = new object[]
            {
                true,       // open for edit
                null        // application type code
            };

            IApplicationProcessState processState = (IApplicationProcessState)CompList.GetByID(m_UseProcessState);
            if (processState != null)
            {
                vParameters[1] = processState.ApplicationType.ApplicationTypeKey;
            }

            // Remembers which control raised the popup, so AllCheckTypePopupClosed can write the
            // chosen code back into it. This is stored before the check-type test, so it is set
            // even when no popup opens.
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            IProcessStateStatusCheck check = (IProcessStateStatusCheck)CompList.GetByID(m_UseProcessStateStatusCheck);
            if (check != null)
            {
                // Approval and unapproved conditions share one popup applet. The branches below
                // map inspection and review to their own applets.
                if (check.CheckType == UseProcessStateCheckType.ConditionApproval || (check).CheckType == UseProcessStateCheckType.ConditionUnapproved)
                {
                    rs = CallChildApplet("Welririx.CDR.Use.UseConditionTypePopupApplet", AllCheckTypePopupClosed, vParameters);
                }
                else if (check.CheckType == UseProcessStateCheckType.Inspection)
                {
                    rs = CallChildApplet("Welririx.CDR.Use.UseInspectionTypePopupApplet", AllCheckTypePopupClosed, vParameters);
                }
                else if (check.CheckType == UseProcessStateCheckType.Review)
                {
                    rs = CallChildApplet("Welririx.CDR.Use.UseReviewTypePopupApplet", AllCheckTypePopupClosed, vParameters);
                }
            }

            return rs;
        }

        /// <summary>
        /// Callback for all three type popups. val[0] must be the popup's GridState. A null or
        /// empty array, another type, or no selected row leaves the session entry and the controls
        /// untouched. The method always returns Success, so the caller never sees a failure from
        /// this step.
        /// </summary>
        public Result AllCheckTypePopupClosed(params object[] val)
        {

            // The is test guards the cast below, so a null val or an empty array falls straight
            // through to the return.
            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                GridState pstate = val[0] as GridState;

                if (pstate != null && pstate.SelectedRows.Count > 0)
                {
                    // The source ID is read and then removed right away, so it serves one popup
                    // round only.
                    String sSourceID = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);

                    IProcessStateStatusCheck check = (IProcessStateStatusCheck)CompList.GetByID(m_UseProcessStateStatusCheck);
                    if (check != null)
                    {
                        // iIndex is declared outside the loop because its final value is used
                        // after the loop. The loop breaks at the column whose ID is the code
                        // column for the current check type.
                        int iIndex = 0;
                        for (iIndex = 0; iIndex < pstate.Columns.Count; iIndex++)
                        {
                            if (check.CheckType == UseProcessStateCheckType.ConditionApproval || (check).CheckType == UseProcessStateCheckType.ConditionUnapproved)
                            {
                                if (pstate.Columns[iIndex].ID == "ConditionType.Code")
                                {
                                    break;
                                }
                            }
                            else if (check.CheckType == UseProcessStateCheckType.Inspection)
                            {
                                if (pstate.Columns[iIndex].ID == "InspectionType.Code")
                                {
                                    break;
                                }
                            }
                            else if (check.CheckType == UseProcessStateCheckType.Review)
                            {
                                if (pstate.Columns[iIndex].ID == "ReviewType.Code")
                                {
                                    break;
                                }
                            }
                        }

                        // Copies the code from the first selected row only, even when more rows
                        // are selected, into the control that opened the popup. Example: if the
                        // code column is the third column, iIndex is 2 and Cells[2] of row 0
                        // supplies the value.
                        SetControlValue(sSourceID, Converter.CastToString(pstate.SelectedRows[0].Cells[iIndex].Value));
                        // SelectedKey is parsed through its string form, so it must hold integer
                        // text. Only keys above 1 are written back to the editor grid; a key of 1
                        // or less changes only the source control.
                        if (Int32.Parse(pstate.SelectedKey.ToString()) > 1)
                        {
                            GridState grid = null;
                            if (check.CheckType == UseProcessStateCheckType.ConditionApproval || (check).CheckType == UseProcessStateCheckType.ConditionUnapproved)
                            {
                                grid = FindGridState("gCheckTypeCond");
                            }
                            else if (check.CheckType == UseProcessStateCheckType.Inspection)
                            {
                                grid = FindGridState("gCheckTypeInspection");
                            }
                            else if (check.CheckType == UseProcessStateCheckType.Review)
                            {
                                grid = FindGridState("gCheckTypeReview");
                            }

                            if (grid != null)
                            {
                                // Stores the selected key in the "_EDITOR_RECORD_" cell under the
                                // grid's first column. For example, a selected key of 7 is written
                                // as 7 into that cell.
                                grid.SetCellValue("_EDITOR_RECORD_", grid.Columns[0], pstate.SelectedKey);
                            }
                        }
                    }
                }
            }

            return Result.Success;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Loads the user control that matches the check type into the "uccCheckTypeGridSwap"
        /// container. Any value without its own case loads the empty grid control.
        /// </summary>
        private Result CheckTypeSwap(UseProcessStateCheckType nCheckType)
        {
            Result rs = Result.Success;

            switch (nCheckType)
            {
                case UseProcessStateCheckType.ConditionApproval:
                    rs = this.SwapView("uccCheckTypeGridSwap", PagePath + "/UseProcessManagerStatusCheckConditionApproval.ascx");
                    break;
                case UseProcessStateCheckType.ConditionUnapproved:
                    rs = this.SwapView("uccCheckTypeGridSwap", PagePath + "/UseProcessManagerStatusCheckConditionUnapproved.ascx");
                    break;
                case UseProcessStateCheckType.Fee:
                    rs = this.SwapView("uccCheckTypeGridSwap", PagePath + "/UseProcessManagerStatusCheckFee.ascx");
                    break;
                case UseProcessStateCheckType.Inspection:
                    rs = this.SwapView("uccCheckTypeGridSwap", PagePath + "/UseProcessManagerStatusCheckInspection.ascx");
                    break;
                case UseProcessStateCheckType.Review:
                    rs = this.SwapView("uccCheckTypeGridSwap", PagePath + "/UseProcessManagerStatusCheckReview.ascx");
                    break;
                case UseProcessStateCheckType.License:
                    rs = this.SwapView("uccCheckTypeGridSwap", PagePath + "/UseProcessManagerStatusCheckContractorLicense.ascx");
                    break;
                case UseProcessStateCheckType.ApplicationCase:
                    rs = this.SwapView("uccCheckTypeGridSwap", PagePath + "/UseProcessManagerStatusCheckOpenCase.ascx");
                    break;
                case UseProcessStateCheckType.Formula:
                    rs = this.SwapView("uccCheckTypeGridSwap", PagePath + "/UseProcessManagerStatusCheckFormula.ascx");
                    break;
                case UseProcessStateCheckType.NoCheckType:
                    rs = this.SwapView("uccCheckTypeGridSwap", PagePath + "/UseProcessManagerStatusCheckNoneMessage.ascx");
                    break;
                default:
                    rs = this.SwapView("uccCheckTypeGridSwap", PagePath + "/UseProcessManagerCheckTypeGridEmpty.ascx");
                    break;
            }

            // Set after every branch, whatever the swap returned. The swap result is still passed
            // back to the caller.
            this.PerformToWindow = true;

            return rs;
        }

        #endregion private methods


        #region protected method overrides

        /// <summary>
        /// Grids whose Bind ends in "LicenseGroupTypes" keep the base class binding. Every other
        /// grid is handled here, with bContinue set to true.
        /// </summary>
        protected override Result BindAddedGridRows(GridState grid, out bool bContinue)
        {
            //if Grid is license group types grid - call base method
            if (grid.Bind.EndsWith("LicenseGroupTypes"))
            {
                return base.BindAddedGridRows(grid, out bContinue);
            }
            bContinue = true;
            return AddGridRows(grid);
        }

        /// <summary>
        /// Same split as BindAddedGridRows, applied to edited rows.
        /// </summary>
        protected override Result BindUpdatedGridRows(GridState grid, out bool bContinue)
        {
            //if Grid is license group types grid - call base method
            if (grid.Bind.EndsWith("LicenseGroupTypes"))
            {
                return base.BindUpdatedGridRows(grid, out bContinue);
            }
            bContinue = true;
            return UpdateGridRows(grid);
        }

        /// <summary>
        /// The comp argument is ignored, so both overloads run the same logic.
        /// </summary>
        protected override Result AddGridRows(GridState grid, string comp)
        {
            return AddGridRows(grid);
        }

        /// <summary>
        /// Runs up to three independent steps in order: the add for the current check type, the
        /// process state collection add, and the license group type duplicate check. Each later
        /// step that runs replaces rs, so the returned result comes from the last step that ran.
        /// </summary>
        protected override Result AddGridRows(GridState grid)
        {
            Result rs = Result.Success;

            IProcessStateStatusCheck check = (IProcessStateStatusCheck)CompList.GetByID(m_UseProcessStateStatusCheck);
            if (check != null)
            {
                // This step runs for any grid passed in, as long as a status check exists.
                // License, Formula and NoCheckType have no add branch here.
                if (check.CheckType == UseProcessStateCheckType.ConditionApproval || (check).CheckType == UseProcessStateCheckType.ConditionUnapproved)
                {
                    rs = AddConditionCheckType(true);
                }
                else if (check.CheckType == UseProcessStateCheckType.Fee)
                {
                    rs = AddFeeCheckType(true);
                }
                else if (check.CheckType == UseProcessStateCheckType.Inspection)
                {
                    rs = AddInspectionCheckType(true);
                }
                else if (check.CheckType == UseProcessStateCheckType.Review)
                {
                    rs = AddReviewCheckType(true);
                }
                else if (check.CheckType == UseProcessStateCheckType.ApplicationCase)
                {
                    rs = AddOpenCaseCheckType(true);
                }
            }

            // m_ApProcessStateColl is matched as a suffix of the grid's Bind path.
            if (grid.Bind.EndsWith(m_ApProcessStateColl))
            {
                rs = OnUseApTypeProcessStateAddUpdate(true);
            }

            if (grid.Bind.EndsWith("LicenseGroupTypes"))
            {
                ILicenseGroup licGroup = (ILicenseGroup)CompList.GetByID(m_LicGroup);
                if (licGroup != null)
                {
                    String gridID = GetGridName("gLicenseGroupTypes");
                    String validationID = gridID + "!" + "GDColContractorLicenseType";
                    String message = "";
                    bool found = false;

                    // check if the group and type are already defined for the group
                    string code = grid.AddedRows[0].Cells["GDColContractorLicenseType"].Value.ToString();
                    // The cast unboxes, so the cell value must already be a boxed short.
                    short groupNumber = (short)(grid.AddedRows[0].Cells["GDColGroupNumber"].Value);
                    foreach (ILicenseGroupType groupType in licGroup.LicenseGroupTypes)
                    {
                        if (code == groupType.ContractorLicenseType.Code && groupNumber == groupType.GroupNumber)
                        {
                            found = true;
                            // Example message for code X and group 2: "X already present for group
                            // 2."
                            message = message + code + " already present for group " + groupNumber + ".";
                            break;
                        }
                    }

                    // A duplicate only sets a validation message on the license type column of the
                    // grid. In that case rs keeps the value from the earlier steps, and
                    // AddContractorLicense is not called.
                    if (found)
                    {
                        SetValidationMessage(validationID, message);
                    }
                    else
                    {
                        rs = AddContractorLicense(true, grid);
                    }
                }
            }
            return rs;
        }

        /// <summary>
        /// comp is ignored here, as in the matching AddGridRows overload.
        /// </summary>
        protected override Result UpdateGridRows(GridState grid, string comp)
        {
            return UpdateGridRows(grid);
        }

        /// <summary>
        /// Mirrors AddGridRows with bAdd false, so the check-type helpers update existing records
        /// instead of creating new ones.
        /// </summary>
        protected override Result UpdateGridRows(GridState grid)
        {
            Result rs = Result.Success;

            IProcessStateStatusCheck check = (IProcessStateStatusCheck)CompList.GetByID(m_UseProcessStateStatusCheck);
            if (check != null)
            {
                if (check.CheckType == UseProcessStateCheckType.ConditionApproval || (check).CheckType == UseProcessStateCheckType.ConditionUnapproved)
                {
                    rs = AddConditionCheckType(false);
                }
                else if (check.CheckType == UseProcessStateCheckType.Fee)
                {
                    rs = AddFeeCheckType(false);
                }
                else if (check.CheckType == UseProcessStateCheckType.Inspection)
                {
                    rs = AddInspectionCheckType(false);
                }
                else if (check.CheckType == UseProcessStateCheckType.Review)
                {
                    rs = AddReviewCheckType(false);
                }
                else if (check.CheckType == UseProcessStateCheckType.ApplicationCase)
                {
                    rs = AddOpenCaseCheckType(false);
                }
            }

            if (grid.Bind.EndsWith(m_ApProcessStateColl))
            {
                rs = OnUseApTypeProcessStateAddUpdate(false);
            }

            if (grid.Bind.EndsWith("LicenseGroupTypes"))
            {
                ILicenseGroup licGroup = (ILicenseGroup)CompList.GetByID(m_LicGroup);
                if (licGroup != null)
                {
                    String gridID = GetGridName("gLicenseGroupTypes");
                    String validationID = gridID + "!" + "GDColContractorLicenseType";

                    String message = "";
                    bool found = false;

                    // check if the group and type are already defined for the group
                    string code = grid.UpdatedRows[0].Cells["GDColContractorLicenseType"].Value.ToString();
                    short groupNumber = (short)(grid.UpdatedRows[0].Cells["GDColGroupNumber"].Value);
                    foreach (ILicenseGroupType groupType in licGroup.LicenseGroupTypes)
                    {
                        if (code == groupType.ContractorLicenseType.Code && groupNumber == groupType.GroupNumber)
                        {
                            found = true;
                            message = message + code + " already present for group " + groupNumber + ".";
                            break;
                        }
                    }

                    if (found)
                    {
                        SetValidationMessage(validationID, message);
                    }
                    else
                    {
                        // false tells AddContractorLicense to treat the row as an update.
                        rs = AddContractorLicense(false, grid);
                    }
                }
            }
            return rs;
        }

        #endregion protected method overrides





        #region delete
        /// <summary>
        /// Deletes one status-check row from the grid that matches the current check type. Each
        /// branch finds its grid by a name fragment. It returns error 100 when the grid is missing
        /// or reports no deleted keys.
        /// </summary>
        public Result OnCheckTypeGridDelete()
        {
            Result rs = Result.Success;

            IProcessStateStatusCheck check = (IProcessStateStatusCheck)CompList.GetByID(m_UseProcessStateStatusCheck);
            if (check != null)
            {
                if (check.CheckType == UseProcessStateCheckType.ConditionApproval ||
                    check.CheckType == UseProcessStateCheckType.ConditionUnapproved)
                {
                    GridState grid = (GridState)GetControlValueContaining("gCheckTypeCond");
                    if (grid == null || grid.DeletedKeys.Count == 0)
                    {
                        return new Result(100L, ResultSeverity.Error,
                            "Could not find grid deleted keys in control list");
                    }

                    // Only the first deleted key is handled per call. The cast unboxes, so the
                    // stored key must be a boxed int.
                    int nDeletedKey = (int)grid.DeletedKeys[0];
                    rs = DeleteConditionStatusCheck(nDeletedKey);
                }
                else if (check.CheckType == UseProcessStateCheckType.Fee)
                {
                    GridState grid = (GridState)GetControlValueContaining("gCheckTypeFee");
                    if (grid == null || grid.DeletedKeys.Count == 0)
                    {
                        return new Result(100L, ResultSeverity.Error,
                            "Could not find grid deleted keys in control list");
                    }

                    int nDeletedKey = (int)grid.DeletedKeys[0];
                    rs = DeleteFeeStatusCheck(nDeletedKey);
                }
                else if (check.CheckType == UseProcessStateCheckType.Inspection)
                {
                    GridState grid = (GridState)GetControlValueContaining("gCheckTypeInspection");
                    if (grid == null || grid.DeletedKeys.Count == 0)
                    {
                        return new Result(100L, ResultSeverity.Error,
                            "Could not find grid deleted keys in control list");
                    }

                    int nDeletedKey = (int)grid.DeletedKeys[0];
                    rs = DeleteInspectionStatusCheck(nDeletedKey);
                }
                else if (check.CheckType == UseProcessStateCheckType.Review)
                {
                    GridState grid = (GridState)GetControlValueContaining("gCheckTypeReview");
                    if (grid == null || grid.DeletedKeys.Count == 0)
                    {
                        return new Result(100L, ResultSeverity.Error,
                            "Could not find grid deleted keys in control list");
                    }

                    int nDeletedKey = (int)grid.DeletedKeys[0];
                    rs = DeleteReviewStatusCheck(nDeletedKey);
                }
                else if (check.CheckType == UseProcessStateCheckType.ApplicationCase)
                {
                    // Application case checks use the "gOpenCheckTypeStatus" grid and the open
                    // case delete.
                    GridState grid = (GridState)GetControlValueContaining("gOpenCheckTypeStatus");
                    if (grid == null || grid.DeletedKeys.Count == 0)
                    {
                        return new Result(100L, ResultSeverity.Error,
                            "Could not find grid deleted keys in control list");
                    }

                    int nDeletedKey = (int)grid.DeletedKeys[0];
                    rs = DeleteOpenCaseStatusCheck(nDeletedKey);
                }
            }

            return rs;
        }

        /// <summary>
        /// When the parent check is loaded, the row is loaded by key into a fresh component and
        /// deleted inside that component's transaction, then removed from the parent's collection.
        /// Otherwise only the in-memory collection changes. A failed LoadByKey returns its error
        /// without starting a transaction, and a null component leaves Success.
        /// </summary>
        private Result DeleteOpenCaseStatusCheck(int nDeletedKey)
        {
            Result rs = Result.Success;

            IProcessStateStatusCheck check = (IProcessStateStatusCheck)CompList.GetByID(m_UseProcessStateStatusCheck);
            if (check != null)
            {
                if (check.IsLoaded)
                {
                    IProcessStateCaseStatusCheck statCheck = (IProcessStateCaseStatusCheck)ServerApplication.NewComponent("Welririx.CDR.Use.ProcessStateCaseStatusCheck", null, base.CurrentUser);
                    if (statCheck != null)
                    {
                        statCheck.ProcessStateCaseStatusCheckKey = nDeletedKey;
                        rs = statCheck.LoadByKey();

                        if (rs.IsSuccess)
                        {
                            rs = statCheck.BeginTransaction();
                            if (rs.IsSuccess)
                            {
                                rs = statCheck.Delete();
                                if (rs.IsSuccess)
                                {
                                    // The in-memory removal runs inside the transaction window, so
                                    // a failed removal rolls back the database delete as well.
                                    rs = check.ProcessStateCaseStatusChecks.RemoveByKey(nDeletedKey);
                                }
                            }

                            // Commit happens only if Delete and the in-memory removal both
                            // succeeded. Otherwise the transaction is rolled back, and the
                            // original error is returned.
                            if (rs.IsSuccess)
                            {
                                rs = statCheck.CommitTransaction();
                                // The grid refresh follows the commit call whatever the commit
                                // returned.
                                OnUseProcessStateRefreshGrid();
                            }
                            else
                            {
                                statCheck.RollBackTransaction();
                            }
                        }
                    }
                }
                else
                {
                    // With an unloaded parent, removing the row from the collection is the whole
                    // delete.
                    rs = check.ProcessStateCaseStatusChecks.RemoveByKey(nDeletedKey);
                }
            }
            return rs;
        }

        /// <summary>
        /// Same flow as DeleteOpenCaseStatusCheck, applied to the condition status checks in
        /// ProcessStateConditionStatusChecks.
        /// </summary>
        private Result DeleteConditionStatusCheck(int nDeletedKey)
        {
            Result rs = Result.Success;

            IProcessStateStatusCheck check = (IProcessStateStatusCheck)CompList.GetByID(m_UseProcessStateStatusCheck);
            if (check != null)
            {
                if (check.IsLoaded)
                {
                    IProcessStateConditionStatusCheck statCheck = (IProcessStateConditionStatusCheck)ServerApplication.NewComponent("Welririx.CDR.Use.ProcessStateConditionStatusCheck", null, base.CurrentUser);
                    if (statCheck != null)
                    {
                        statCheck.ProcessStateConditionStatusCheckKey = nDeletedKey;
                        rs = statCheck.LoadByKey();

                        if (rs.IsSuccess)
                        {
                            rs = statCheck.BeginTransaction();
                            if (rs.IsSuccess)
                            {
                                rs = statCheck.Delete();
                                if (rs.IsSuccess)
                                {
                                    rs = check.ProcessStateConditionStatusChecks.RemoveByKey(nDeletedKey);
                                }
                            }

                            if (rs.IsSuccess)
                            {
                                rs = statCheck.CommitTransaction();
                                OnUseProcessStateRefreshGrid();
                            }
                            else
                            {
                                statCheck.RollBackTransaction();
                            }
                        }
                    }
                }
                else
                {
                    rs = check.ProcessStateConditionStatusChecks.RemoveByKey(nDeletedKey);
                }
            }
            return rs;
        }

        /// <summary>
        /// Same flow as DeleteOpenCaseStatusCheck, applied to the fee status checks in
        /// ProcessStateFeeStatusChecks.
        /// </summary>
        private Result DeleteFeeStatusCheck(int nDeletedKey)
        {
            Result rs = Result.Success;

            IProcessStateStatusCheck check = (IProcessStateStatusCheck)CompList.GetByID(m_UseProcessStateStatusCheck);
            if (check != null)
            {
                if (check.IsLoaded)
                {
                    IProcessStateFeeStatusCheck statCheck = (IProcessStateFeeStatusCheck)ServerApplication.NewComponent("Welririx.CDR.Use.ProcessStateFeeStatusCheck", null, base.CurrentUser);
                    if (statCheck != null)
                    {
                        statCheck.ProcessStateFeeStatusCheckKey = nDeletedKey;
                        rs = statCheck.LoadByKey();

                        if (rs.IsSuccess)
                        {
                            rs = statCheck.BeginTransaction();
                            if (rs.IsSuccess)
                            {
                                rs = statCheck.Delete();
                                if (rs.IsSuccess)
                                {
                                    rs = check.ProcessStateFeeStatusChecks.RemoveByKey(nDeletedKey);
                                }
                            }

                            if (rs.IsSuccess)
                            {
                                rs = statCheck.CommitTransaction();
                                OnUseProcessStateRefreshGrid();
                            }
                            else
                            {
                                statCheck.RollBackTransaction();
                            }
                        }
                    }
                }
                else
                {
                    rs = check.ProcessStateFeeStatusChecks.RemoveByKey(nDeletedKey);
                }
            }
            return rs;
        }

        /// <summary>
        /// Same flow as DeleteOpenCaseStatusCheck, applied to inspection status checks. Note that
        /// the parent collection is named ProcessStateInspStatusChecks.
        /// </summary>
        private Result DeleteInspectionStatusCheck(int nDeletedKey)
        {
            Result rs = Result.Success;

            IProcessStateStatusCheck check = (IProcessStateStatusCheck)CompList.GetByID(m_UseProcessStateStatusCheck);
            if (check != null)
            {
                if (check.IsLoaded)
                {
                    IProcessStateInspectionStatusCheck statCheck = (IProcessStateInspectionStatusCheck)ServerApplication.NewComponent("Welririx.CDR.Use.ProcessStateInspectionStatusCheck", null, base.CurrentUser);
                    if (statCheck != null)
                    {
                        statCheck.ProcessStateInspectionStatusCheckKey = nDeletedKey;
                        rs = statCheck.LoadByKey();

                        if (rs.IsSuccess)
                        {
                            rs = statCheck.BeginTransaction();
                            if (rs.IsSuccess)
                            {
                                rs = statCheck.Delete();
                                if (rs.IsSuccess)
                                {
                                    rs = check.ProcessStateInspStatusChecks.RemoveByKey(nDeletedKey);
                                }
                            }

                            if (rs.IsSuccess)
                            {
                                rs = statCheck.CommitTransaction();
                                OnUseProcessStateRefreshGrid();
                            }
                            else
                            {
                                statCheck.RollBackTransaction();
                            }
                        }
                    }
                }
                else
                {
                    rs = check.ProcessStateInspStatusChecks.RemoveByKey(nDeletedKey);
                }
            }
            return rs;
        }

        /// <summary>
        /// Same flow as DeleteOpenCaseStatusCheck, applied to the review status checks in
        /// ProcessStateReviewStatusChecks.
        /// </summary>
        private Result DeleteReviewStatusCheck(int nDeletedKey)
        {
            Result rs = Result.Success;

            IProcessStateStatusCheck check = (IProcessStateStatusCheck)CompList.GetByID(m_UseProcessStateStatusCheck);
            if (check != null)
            {
                if (check.IsLoaded)
                {
                    IProcessStateReviewStatusCheck statCheck = (IProcessStateReviewStatusCheck)ServerApplication.NewComponent("Welririx.CDR.Use.ProcessStateReviewStatusCheck", null, base.CurrentUser);
                    if (statCheck != null)
                    {
                        statCheck.ProcessStateReviewStatusCheckKey = nDeletedKey;
                        rs = statCheck.LoadByKey();

                        if (rs.IsSuccess)
                        {
                            rs = statCheck.BeginTransaction();
                            if (rs.IsSuccess)
                            {
                                rs = statCheck.Delete();
                                if (rs.IsSuccess)
                                {
                                    rs = check.ProcessStateReviewStatusChecks.RemoveByKey(nDeletedKey);
                                }
                            }

                            if (rs.IsSuccess)
                            {
                                rs = statCheck.CommitTransaction();
                                OnUseProcessStateRefreshGrid();
                            }
                            else
                            {
                                statCheck.RollBackTransaction();
                            }
                        }
                    }
                }
                else
                {
                    rs = check.ProcessStateReviewStatusChecks.RemoveByKey(nDeletedKey);
                }
            }
            return rs;
        }
        #endregion

        #region add/update
        /// <summary>
        /// Saves the added rows (bAdd true) or updated rows (bAdd false) of the "gCheckTypeCond"
        /// grid as condition status checks. Processing stops at the first row whose result fails.
        /// Any exception becomes a fatal result with code 30138.
        /// </summary>
        private Result AddConditionCheckType(bool bAdd)
        {
            Result rs = Result.Success;
            Result rsnew = Result.Success;

            IProcessStateStatusCheck check = (IProcessStateStatusCheck)CompList.GetByID(m_UseProcessStateStatusCheck);
            GridState grid = FindGridState("gCheckTypeCond");
            if (check != null && grid != null && check != null && rs.IsSuccess)
            {
                try
                {
                    // The rows are copied into a new list first, so the loop walks a fixed set
                    // while AcceptEdits and Refresh change the grid inside it.
                    var gridRows = new System.Collections.ArrayList(bAdd ? grid.AddedRows : grid.UpdatedRows);
                    foreach (GridState.GridRow row in gridRows)
                    {
                        if (!rs.IsSuccess)
                        {
                            break;
                        }

                        // A fresh component is made for each row. For an add, it is the record to
                        // be created; for an update, it is loaded or replaced below.
                        IProcessStateConditionStatusCheck newcheck = (IProcessStateConditionStatusCheck)ServerApplication.NewComponent("Welririx.CDR.Use.ProcessStateConditionStatusCheck", null, base.CurrentUser);
                        if (rs.IsSuccess && newcheck != null)
                        {
                            if (!bAdd)
                            {
                                int nKey = 0;
                                GridState.GridCell gridCell = row.Cells["gcKey"];
                                // Updates need a "gcKey" cell holding integer text. A key below 1
                                // leaves the fresh component in place.
                                nKey = Int32.Parse(gridCell.Value.ToString());
                                if (nKey >= 1)
                                {
                                    // A loaded parent means the row exists in the database, so it
                                    // is read by key. Otherwise the matching component in the
                                    // parent's in-memory collection is taken, so the edits below
                                    // change it directly.
                                    if (check.IsLoaded)
                                    {
                                        newcheck.ProcessStateConditionStatusCheckKey = nKey;
                                        rs = newcheck.LoadByKey();
                                    }
                                    else
                                    {
                                        IComponent comp = null;
                                        rs = grid.FindSelectedComponent(nKey, check.ProcessStateConditionStatusChecks, out comp);
                                        if (comp != null)
                                        {
                                            newcheck = (IProcessStateConditionStatusCheck)comp;
                                        }
                                    }
                                }
                            }

                            // Set all the properties of the record components.
                            foreach (GridState.GridCell ogCell in row.Cells)
                            {
                                // Each cell is copied to the property named by its column's Bind.
                                // Once one SetProperty fails, the rest are skipped.
                                if (rs.IsSuccess)
                                {
                                    rs = newcheck.SetProperty(ogCell.Column.Bind, ogCell.Value);
                                }
                            }

                            // Do anything custom on the record componenet before the add or create.
                            if (rs.IsSuccess)
                            {
                                // A non-empty code other than a single space ties the condition
                                // type to the process state's application type. An empty or
                                // single-space code clears the condition type and sets its key to
                                // 1.
                                if (newcheck.ConditionType.Code.Length > 0 && newcheck.ConditionType.Code.CompareTo(" ") != 0)
                                {
                                    newcheck.ConditionType.ApplicationType = check.ProcessState.ApplicationType;
                                }
                                else
                                {
                                    newcheck.ConditionType.Clear();
                                    newcheck.ConditionType.ConditionTypeKey = 1;
                                }

                                // The validation result is kept in rsnew, apart from rs. A failed
                                // or no-data validation therefore skips saving this row without
                                // stopping the loop or changing the returned result.
                                rsnew = ValidateConditions(newcheck, check, bAdd);

                                if (rs.IsSuccess && rsnew.IsSuccess && !rsnew.IsNoDataFound)
                                {
                                    // With an unloaded parent, nothing is written to the database
                                    // here.
                                    if (!check.IsLoaded)
                                    {
                                        // Load the record identifier into the detail component.
                                        if (bAdd)
                                        {
                                            // New rows get the next key from
                                            // NextProcessStateStatusCheckKey before joining the
                                            // collection. Updates need no add when the component
                                            // came from the collection itself.
                                            newcheck.ProcessStateConditionStatusCheckKey = NextProcessStateStatusCheckKey;
                                            rs = check.ProcessStateConditionStatusChecks.Add(newcheck);
                                        }

                                        // Call to load it all up in to the grid.  This clean up the grid
                                        // as well to keep in sync with the database.
                                        grid.AcceptEdits();
                                        // After AcceptEdits, the grid reloads from its bound data.
                                        grid.Refresh(true);
                                    }
                                    else
                                    {
                                        // Links the row to its parent check before it is written.
                                        newcheck.ProcessStateStatusCheck.ProcessStateStatusCheckKey = check.ProcessStateStatusCheckKey;

                                        if (bAdd)
                                        {
                                            // The database write and commit come first, so the
                                            // collection gains the row only after the commit
                                            // succeeds. Rollback runs only when Add itself fails.
                                            rs = newcheck.BeginTransaction();
                                            if (rs.IsSuccess)
                                            {
                                                rs = newcheck.Add();
                                                if (rs.IsSuccess)
                                                {
                                                    rs = newcheck.CommitTransaction();
                                                    if (rs.IsSuccess)
                                                    {
                                                        rs = check.ProcessStateConditionStatusChecks.Add(newcheck);

                                                        // Call to load it all up in to the grid.  This clean up the grid
                                                        // as well to keep in sync with the database.
                                                        grid.AcceptEdits();
                                                        grid.Refresh(true);
                                                    }
                                                }
                                                else
                                                {
                                                    newcheck.RollBackTransaction();
                                                }
                                            }
                                        }
                                        else
                                        {
                                            rs = newcheck.BeginTransaction();
                                            if (rs.IsSuccess)
                                            {
                                                // An update commits, then reloads the parent check
                                                // by key so its collections match the database
                                                // before the grid refresh.
                                                rs = newcheck.Update();
                                                if (rs.IsSuccess)
                                                {
                                                    rs = newcheck.CommitTransaction();
                                                    if (rs.IsSuccess)
                                                    {
                                                        // Reload the main component so it syncs up with the database.
                                                        rs = check.LoadByKey();

                                                        // Call to load it all up in to the grid.  This clean up the grid
                                                        // as well to keep in sync with the database.
                                                        grid.AcceptEdits();
                                                        grid.Refresh(true);
                                                    }
                                                }
                                                else
                                                {
                                                    newcheck.RollBackTransaction();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // The caught exception is passed into the fatal result, which replaces
                    // whatever rs held.
                    rs = new Result(30138L, ResultSeverity.Fatal, "Exception adding grid data", e);
                }
            }

            return rs;
        }
        #endregion
    }
}
