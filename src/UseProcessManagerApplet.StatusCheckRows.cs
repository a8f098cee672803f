/*
 * Applies the rows a user has added or edited in four status-check grids (fee, open case,
 * inspection and review) to the process-state status check that m_UseProcessStateStatusCheck
 * identifies in CompList, and checks a condition entry before it is accepted. Each Add method
 * takes its rows from the grid, builds or finds a child component per row, copies the cells onto
 * it and runs a Validate helper. If the parent is not loaded, it then changes only the parent's
 * in-memory child collection. If the parent is loaded, each row is saved in its own transaction.
 * Validation failures go to SetValidationMessage under "gridName!column" keys, and every step
 * reports through a Result that stops later steps once it fails.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using Welririx.CDR;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using CDRCommonApplet;

namespace Welririx.CDR.Use
{
    public partial class UseProcessManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
    {
        // *ProcessState ProcessStateFeeStatusCheck functions
        // *Add dataset row to GridState
        private Result AddFeeCheckType(bool bAdd)
        {
            // Stays Success when the parent component or the fee grid cannot be found, so a
            // missing grid counts as nothing to do rather than an error.
            Result result = Result.Success;
            Result valResult = Result.Success;

            // *if necessary create new entity and set fields with data from dataset
            IProcessStateStatusCheck obj = (IProcessStateStatusCheck)CompList.GetByID(m_UseProcessStateStatusCheck);
            // The fee rows come from the grid named gCheckTypeFee, and the parent check comes from
            // the same CompList entry that all four Add methods use.
            GridState objGrid = FindGridState("gCheckTypeFee");

            // Both lookups must succeed; otherwise the method returns Success without touching any
            // row.
            if ((obj != null) && (objGrid != null))
            {
                if (result.IsSuccess)
                {
                    try
                    {
                        // bAdd true walks the rows the grid marks as added, false walks the rows
                        // it marks as updated, so one call handles only one kind of pending
                        // change.
                        IEnumerator enm;
                        // *obtain collection from data source dependent on status
                        if (bAdd)
                            enm = new ArrayList(objGrid.AddedRows).GetEnumerator();
                        else
                            enm = new ArrayList(objGrid.UpdatedRows).GetEnumerator();
                        // Stops at the first row whose load, property copy or save fails. A row
                        // that only fails validation leaves result successful, so the remaining
                        // rows are still processed.
                        while (result.IsSuccess && enm.MoveNext())
                        {
                            GridState.GridRow row = (GridState.GridRow)enm.Current;
                            // A fresh component is created for every row; in the add path it is
                            // the record that gets inserted or appended.
                            IProcessStateFeeStatusCheck newFeeRec = (IProcessStateFeeStatusCheck)ServerApplication.NewComponent("Welririx.CDR.Use.ProcessStateFeeStatusCheck", null, CurrentUser);
                            if (result.IsSuccess && newFeeRec != null)
                            {
                                // Updates must find the existing record through the gcKey cell
                                // before the row's values are copied over it.
                                if (!bAdd)
                                {
                                    int nPKey = 0;

                                    GridState.GridCell objCell = row.Cells["gcKey"];
                                    // int.Parse throws on an empty or non-numeric key; the catch
                                    // below turns that into a terminal Result and stops the
                                    // remaining rows. A key below 1, for example 0, skips the
                                    // lookup so the row's values go onto the fresh component.
                                    nPKey = int.Parse(objCell.Value.ToString());
                                    if (nPKey >= 1)
                                    {
                                        // A loaded parent means the child records exist in the
                                        // data store, so the record is read back by key; otherwise
                                        // it is taken from the parent's in-memory
                                        // ProcessStateFeeStatusChecks collection.
                                        if (obj.IsLoaded)
                                        {
                                            newFeeRec.ProcessStateFeeStatusCheckKey = nPKey;
                                            result = newFeeRec.LoadByKey();
                                        }
                                        else
                                        {
                                            IComponent oChild;
                                            // When a match is found, the component from the
                                            // collection replaces the fresh one, so the cells
                                            // below are written onto that collection member rather
                                            // than a detached copy.
                                            result = objGrid.FindSelectedComponent(nPKey, obj.ProcessStateFeeStatusChecks, out oChild);
                                            if (oChild != null)
                                                newFeeRec = (IProcessStateFeeStatusCheck)oChild;
                                        }
                                    }
                                }
                                // *populate Entity with data from row
                                foreach (GridState.GridCell cell in row.Cells)
                                {
                                    if (!result.IsSuccess)
                                        break;
                                    // Each cell is set through its column's Bind name, gcKey
                                    // included; the first failure breaks out and leaves result
                                    // failed, which skips validation and saving for this row and
                                    // ends the outer loop.
                                    result = newFeeRec.SetProperty(cell.Column.Bind, cell.Value);
                                }
                                // *Initialize 
                                newFeeRec.FeeType.FeeLibraryType.Clear();
                                // The fee type is rebuilt from the row whether or not the property
                                // copy succeeded. Its library type and the fee type itself are
                                // cleared before the product family is fixed to Application.
                                newFeeRec.FeeType.Clear();
                                newFeeRec.FeeType.FeeLibraryType.CDRProductFamily = CDRProductFamily.Application;
                                // Code and description are taken straight from the gcFeeCode and
                                // gcFeeType cells, overriding whatever the bound properties set,
                                // and the application type is inherited from the parent's process
                                // state.
                                newFeeRec.FeeType.FeeLibraryType.FeeCode = row.Cells["gcFeeCode"].Value.ToString();
                                newFeeRec.FeeType.FeeLibraryType.FeeDescription = row.Cells["gcFeeType"].Value.ToString();                                
                                newFeeRec.FeeType.ApplicationType = obj.ProcessState.ApplicationType;                                
                                // Validation and saving only happen when every cell was copied
                                // onto the record.
                                if (result.IsSuccess)
                                {
                                    valResult = ValidateFeeType(newFeeRec);
                                    // Runs after ValidateFeeType, so the validator sees the fee
                                    // type as built from the row. Any fee type whose key is still
                                    // 1 or less is then cleared and given key 1, so a key of 0 or
                                    // -1 is stored as 1.
                                    if (newFeeRec.FeeType.FeeTypeKey <= 1)
                                    {
                                        newFeeRec.FeeType.Clear();
                                        newFeeRec.FeeType.FeeTypeKey = 1;
                                    }

                                    // A row is saved only if validation reports success and found
                                    // data; IsNoDataFound on its own counts as a rejection of the
                                    // row.
                                    if (result.IsSuccess && valResult.IsSuccess && !valResult.IsNoDataFound)
                                    {
                                        // An unloaded parent holds its children only in memory, so
                                        // nothing is written to the data store here.
                                        if (!obj.IsLoaded)
                                        {
                                            if (bAdd)
                                            {
                                                // New in-memory children take their key from
                                                // NextProcessStateStatusCheckKey before being
                                                // appended.
                                                newFeeRec.ProcessStateFeeStatusCheckKey = NextProcessStateStatusCheckKey;
                                                result = obj.ProcessStateFeeStatusChecks.Add(newFeeRec);
                                            }
                                            // AcceptEdits runs inside the row loop; the loop
                                            // walks a copy of the grid's pending rows.
                                            objGrid.AcceptEdits();
                                            objGrid.Refresh(true);
                                        }
                                        else
                                        {
                                            // Links the child to the parent's stored key before
                                            // the insert or update so that the saved row
                                            // references its parent.
                                            newFeeRec.ProcessStateStatusCheck.ProcessStateStatusCheckKey = obj.ProcessStateStatusCheckKey;
                                            if (bAdd)
                                            {
                                                // Begin, Add and Commit are each gated on the
                                                // previous step. A failing Add is rolled back; a
                                                // failing commit leaves result failed and skips
                                                // appending to the collection and refreshing the
                                                // grid.
                                                result = newFeeRec.BeginTransaction();
                                                if (result.IsSuccess)
                                                {
                                                    result = newFeeRec.Add();
                                                    if (result.IsSuccess)
                                                    {
                                                        // Only after a successful commit does the record
                                                        // join the parent's collection and the grid clear
                                                        // its pending edits, so a failed save leaves the row
                                                        // pending in the grid.
                                                        result = newFeeRec.CommitTransaction();
                                                        if (result.IsSuccess)
                                                        {
                                                            result = obj.ProcessStateFeeStatusChecks.Add(newFeeRec);
                                                            objGrid.AcceptEdits();
                                                            objGrid.Refresh(true);
                                                        }
                                                    }
                                                    else
                                                        newFeeRec.RollBackTransaction();
                                                }
                                            }
                                            else
                                            {
                                                result = newFeeRec.BeginTransaction();
                                                if (result.IsSuccess)
                                                {
                                                    // Updates follow the same Begin, Update, Commit
                                                    // sequence as inserts, rolling back only when Update
                                                    // itself fails.
                                                    result = newFeeRec.Update();
                                                    if (result.IsSuccess)
                                                    {
                                                        result = newFeeRec.CommitTransaction();
                                                        if (result.IsSuccess)
                                                        {
                                                            // Instead of patching the in-memory collection, the
                                                            // parent is reloaded by key after the update so its
                                                            // children reflect the saved state, and the result
                                                            // of that reload becomes the method's result.
                                                            result = obj.LoadByKey();
                                                            objGrid.AcceptEdits();
                                                            objGrid.Refresh(true);
                                                        }
                                                    }
                                                    else
                                                        newFeeRec.RollBackTransaction();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception eX)
                    {
                        // Any exception inside the row loop, including a bad gcKey or a failed
                        // cast, replaces result with a terminal Result that carries the exception
                        // and ends processing.
                        result = new Result(30138, ResultSeverity.Terminal, "Exception adding grid data", eX);
                    }
                }
            }

            // Success when there was nothing to do, when all rows were processed, or when rows
            // were skipped only because validation rejected them.
            return result;
        }

        // *ProcessState ProcessStateCaseStatusCheck functions
        // *Add dataset row to GridState
        private Result AddOpenCaseCheckType(bool bAdd)
        {
            // Mirrors AddFeeCheckType for open-case checks, but it has no fee-type rebuild and
            // passes the parent and bAdd to its validator.
            Result result = Result.Success;
            Result valResult = Result.Success;

            // *if necessary create new entity and set fields with data from dataset
            IProcessStateStatusCheck obj = (IProcessStateStatusCheck)CompList.GetByID(m_UseProcessStateStatusCheck);
            // Open-case rows are read from the grid named gOpenCheckTypeStatus.
            GridState objGrid = FindGridState("gOpenCheckTypeStatus");

            if ((obj != null) && (objGrid != null))
            {
                if (result.IsSuccess)
                {
                    try
                    {
                        IEnumerator enm;
                        // *obtain collection from data source dependent on status
                        if (bAdd)
                            enm = new ArrayList(objGrid.AddedRows).GetEnumerator();
                        else
                            enm = new ArrayList(objGrid.UpdatedRows).GetEnumerator();
                        // As with fees, a failed Result ends the loop, while a row rejected by
                        // ValidateOpenCases is skipped and the loop moves on.
                        while (result.IsSuccess && enm.MoveNext())
                        {
                            GridState.GridRow row = (GridState.GridRow)enm.Current;
                            IProcessStateCaseStatusCheck newCaseRec = (IProcessStateCaseStatusCheck)ServerApplication.NewComponent("Welririx.CDR.Use.ProcessStateCaseStatusCheck", null, CurrentUser);
                            if (result.IsSuccess && newCaseRec != null)
                            {
                                // Update rows are located by gcKey; added rows instead take
                                // CaseInfoStatus from the gcStatus cell, cast to string, before
                                // the cell loop runs. A cell that is not a string makes that cast
                                // throw into the catch below.
                                if (!bAdd)
                                {
                                    int nPKey = 0;

                                    GridState.GridCell objCell = row.Cells["gcKey"];
                                    // A non-numeric key throws here and is reported as a terminal
                                    // Result by the catch block.
                                    nPKey = int.Parse(objCell.Value.ToString());
                                    if (nPKey >= 1)
                                    {
                                        if (obj.IsLoaded)
                                        {
                                            newCaseRec.ProcessStateCaseStatusCheckKey = nPKey;
                                            result = newCaseRec.LoadByKey();
                                        }
                                        else
                                        {
                                            IComponent oChild;
                                            // With an unloaded parent, the existing child is taken
                                            // from ProcessStateCaseStatusChecks; if none matches,
                                            // the fresh component receives the row's values.
                                            result = objGrid.FindSelectedComponent(nPKey, obj.ProcessStateCaseStatusChecks, out oChild);
                                            if (oChild != null)
                                                newCaseRec = (IProcessStateCaseStatusCheck)oChild;
                                        }
                                    }
                                }
                                else
                                    newCaseRec.CaseInfoStatus = (string)row.Cells["gcStatus"].Value;
                                    
                                // *populate Entity with data from row
                                foreach (GridState.GridCell cell in row.Cells)
                                {
                                    if (!result.IsSuccess)
                                        break;
                                    // A cell bound to the same property as CaseInfoStatus
                                    // overwrites the value set from gcStatus, because the cell
                                    // loop runs afterwards.
                                    result = newCaseRec.SetProperty(cell.Column.Bind, cell.Value);
                                }
                                if (result.IsSuccess)
                                {
                                    // The parent and bAdd are passed so the validator can compare
                                    // this record with the parent's existing case checks.
                                    valResult = ValidateOpenCases(newCaseRec, obj, bAdd);
                                    if (result.IsSuccess && valResult.IsSuccess && !valResult.IsNoDataFound)
                                    {
                                        if (!obj.IsLoaded)
                                        {
                                            if (bAdd)
                                            {
                                                // Keys for unsaved children come from the same
                                                // NextProcessStateStatusCheckKey source that the
                                                // fee, inspection and review paths use.
                                                newCaseRec.ProcessStateCaseStatusCheckKey = NextProcessStateStatusCheckKey;
                                                result = obj.ProcessStateCaseStatusChecks.Add(newCaseRec);
                                            }
                                            objGrid.AcceptEdits();
                                            objGrid.Refresh(true);
                                        }
                                        else
                                        {
                                            // The parent key is set through the
                                            // ProcessStateStatusCheckKey member of the case
                                            // record, which differs from the
                                            // ProcessStateStatusCheck member used by the other
                                            // three record types.
                                            newCaseRec.ProcessStateStatusCheckKey.ProcessStateStatusCheckKey = obj.ProcessStateStatusCheckKey;
                                            if (bAdd)
                                            {
                                                result = newCaseRec.BeginTransaction();
                                                if (result.IsSuccess)
                                                {
                                                    result = newCaseRec.Add();
                                                    if (result.IsSuccess)
                                                    {
                                                        result = newCaseRec.CommitTransaction();
                                                        // The new case check is appended to the parent's
                                                        // collection only after its insert has been
                                                        // committed.
                                                        if (result.IsSuccess)
                                                        {
                                                            result = obj.ProcessStateCaseStatusChecks.Add(newCaseRec);
                                                            objGrid.AcceptEdits();
                                                            objGrid.Refresh(true);
                                                        }
                                                    }
                                                    else
                                                        newCaseRec.RollBackTransaction();
                                                }
                                            }
                                            else
                                            {
                                                result = newCaseRec.BeginTransaction();
                                                if (result.IsSuccess)
                                                {
                                                    result = newCaseRec.Update();
                                                    if (result.IsSuccess)
                                                    {
                                                        result = newCaseRec.CommitTransaction();
                                                        if (result.IsSuccess)
                                                        {
                                                            // After a committed update, the parent is reloaded
                                                            // so its child collections match the data store
                                                            // before the grid accepts its edits.
                                                            result = obj.LoadByKey();
                                                            objGrid.AcceptEdits();
                                                            objGrid.Refresh(true);
                                                        }
                                                    }
                                                    else
                                                        newCaseRec.RollBackTransaction();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception eX)
                    {
                        // Uses the same terminal Result as the other Add methods, so a caller
                        // cannot tell from the code which grid raised the exception.
                        result = new Result(30138, ResultSeverity.Terminal, "Exception adding grid data", eX);
                    }
                }
            }

            return result;
        }

        // *ProcessState ProcessStateInspStatusCheck functions
        // *Add dataset row to GridState
        private Result AddInspectionCheckType(bool bAdd)
        {
            // Handles inspection-check rows in the same way, with one extra step that fixes up the
            // inspection type before validation.
            Result result = Result.Success;
            Result valResult = Result.Success;

            // *if necessary create new entity and set fields with data from dataset
            IProcessStateStatusCheck obj = (IProcessStateStatusCheck)CompList.GetByID(m_UseProcessStateStatusCheck);
            // Inspection rows are read from the grid named gCheckTypeInspection.
            GridState objGrid = FindGridState("gCheckTypeInspection");

            if ((obj != null) && (objGrid != null))
            {
                if (result.IsSuccess)
                {
                    try
                    {
                        IEnumerator enm;
                        // *obtain collection from data source dependent on status
                        if (bAdd)
                            enm = new ArrayList(objGrid.AddedRows).GetEnumerator();
                        else
                            enm = new ArrayList(objGrid.UpdatedRows).GetEnumerator();
                        // Loops over a snapshot of the pending rows, stopping on the first failed
                        // Result.
                        while (result.IsSuccess && enm.MoveNext())
                        {
                            GridState.GridRow row = (GridState.GridRow)enm.Current;
                            IProcessStateInspectionStatusCheck newInspRec = (IProcessStateInspectionStatusCheck)ServerApplication.NewComponent("Welririx.CDR.Use.ProcessStateInspectionStatusCheck", null, CurrentUser);
                            if (result.IsSuccess && newInspRec != null)
                            {
                                if (!bAdd)
                                {
                                    int nPKey = 0;

                                    GridState.GridCell objCell = row.Cells["gcKey"];
                                    nPKey = int.Parse(objCell.Value.ToString());
                                    if (nPKey >= 1)
                                    {
                                        // A loaded parent means the record is read back with
                                        // LoadByKey; otherwise it comes from
                                        // ProcessStateInspStatusChecks.
                                        if (obj.IsLoaded)
                                        {
                                            newInspRec.ProcessStateInspectionStatusCheckKey = nPKey;
                                            result = newInspRec.LoadByKey();
                                        }
                                        else
                                        {
                                            IComponent oChild;
                                            result = objGrid.FindSelectedComponent(nPKey, obj.ProcessStateInspStatusChecks, out oChild);
                                            if (oChild != null)
                                                newInspRec = (IProcessStateInspectionStatusCheck)oChild;
                                        }
                                    }
                                }
                                // *populate Entity with data from row
                                foreach (GridState.GridCell cell in row.Cells)
                                {
                                    if (!result.IsSuccess)
                                        break;
                                    // Copies every bound cell, including the inspection type code,
                                    // onto the record before the type is examined.
                                    result = newInspRec.SetProperty(cell.Column.Bind, cell.Value);
                                }
                                if (result.IsSuccess)
                                {
                                    // An inspection type with a real code inherits the parent's
                                    // application type. An empty code or a single space clears the
                                    // type and sets key 1, so a row with code " " is stored with
                                    // inspection type key 1.
                                    if (newInspRec.InspectionType.Code.Length > 0 && newInspRec.InspectionType.Code.CompareTo(" ") != 0)
                                        newInspRec.InspectionType.ApplicationType = obj.ProcessState.ApplicationType;
                                    else
                                    {
                                        newInspRec.InspectionType.Clear();
                                        newInspRec.InspectionType.InspectionTypeKey = 1;
                                    }
                                    // Validation runs after the type fix-up, so the validator sees
                                    // either the inherited application type or the cleared key-1
                                    // type.
                                    valResult = ValidateInspections(newInspRec, obj, bAdd);
                                    if (result.IsSuccess && valResult.IsSuccess && !valResult.IsNoDataFound)
                                    {
                                        if (!obj.IsLoaded)
                                        {
                                            if (bAdd)
                                            {
                                                // Appends the new inspection check with the next
                                                // key; an unloaded parent writes nothing to the data
                                                // store.
                                                newInspRec.ProcessStateInspectionStatusCheckKey = NextProcessStateStatusCheckKey;
                                                result = obj.ProcessStateInspStatusChecks.Add(newInspRec);
                                            }
                                            objGrid.AcceptEdits();
                                            objGrid.Refresh(true);
                                        }
                                        else
                                        {
                                            // Links the child to the parent before the
                                            // transactional insert or update.
                                            newInspRec.ProcessStateStatusCheck.ProcessStateStatusCheckKey = obj.ProcessStateStatusCheckKey;
                                            if (bAdd)
                                            {
                                                result = newInspRec.BeginTransaction();
                                                if (result.IsSuccess)
                                                {
                                                    result = newInspRec.Add();
                                                    if (result.IsSuccess)
                                                    {
                                                        result = newInspRec.CommitTransaction();
                                                        if (result.IsSuccess)
                                                        {
                                                            result = obj.ProcessStateInspStatusChecks.Add(newInspRec);
                                                            objGrid.AcceptEdits();
                                                            objGrid.Refresh(true);
                                                        }
                                                    }
                                                    else
                                                        newInspRec.RollBackTransaction();
                                                }
                                            }
                                            else
                                            {
                                                // The update is committed on its own; a failing
                                                // Update triggers a rollback and leaves the grid row
                                                // pending.
                                                result = newInspRec.BeginTransaction();
                                                if (result.IsSuccess)
                                                {
                                                    result = newInspRec.Update();
                                                    if (result.IsSuccess)
                                                    {
                                                        result = newInspRec.CommitTransaction();
                                                        if (result.IsSuccess)
                                                        {
                                                            // Reloads the parent so that its inspection children
                                                            // reflect the committed update.
                                                            result = obj.LoadByKey();
                                                            objGrid.AcceptEdits();
                                                            objGrid.Refresh(true);
                                                        }
                                                    }
                                                    else
                                                        newInspRec.RollBackTransaction();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception eX)
                    {
                        // Turns any exception thrown while processing inspection rows into a
                        // terminal Result.
                        result = new Result(30138, ResultSeverity.Terminal, "Exception adding grid data", eX);
                    }
                }
            }

            return result;
        }

        // *ProcessState ProcessStateReviewStatusCheck functions
        // *Add dataset row to GridState
        private Result AddReviewCheckType(bool bAdd)
        {
            // Handles review-check rows with the same flow as inspections, using the review type
            // and ValidateReviews.
            Result result = Result.Success;
            Result valResult = Result.Success;

            // *if necessary create new entity and set fields with data from dataset
            IProcessStateStatusCheck obj = (IProcessStateStatusCheck)CompList.GetByID(m_UseProcessStateStatusCheck);
            // Review rows are read from the grid named gCheckTypeReview.
            GridState objGrid = FindGridState("gCheckTypeReview");

            if ((obj != null) && (objGrid != null))
            {
                if (result.IsSuccess)
                {
                    try
                    {
                        IEnumerator enm;
                        // *obtain collection from data source dependent on status
                        if (bAdd)
                            enm = new ArrayList(objGrid.AddedRows).GetEnumerator();
                        else
                            enm = new ArrayList(objGrid.UpdatedRows).GetEnumerator();
                        // Only a failed Result stops the loop; a row rejected by validation does
                        // not.
                        while (result.IsSuccess && enm.MoveNext())
                        {
                            GridState.GridRow row = (GridState.GridRow)enm.Current;
                            IProcessStateReviewStatusCheck newReviewRec = (IProcessStateReviewStatusCheck)ServerApplication.NewComponent("Welririx.CDR.Use.ProcessStateReviewStatusCheck", null, CurrentUser);
                            if (result.IsSuccess && newReviewRec != null)
                            {
                                if (!bAdd)
                                {
                                    int nPKey = 0;

                                    GridState.GridCell objCell = row.Cells["gcKey"];
                                    nPKey = int.Parse(objCell.Value.ToString());
                                    // Only keys of 1 or more trigger a lookup; smaller keys leave
                                    // the fresh component in use.
                                    if (nPKey >= 1)
                                    {
                                        if (obj.IsLoaded)
                                        {
                                            newReviewRec.ProcessStateReviewStatusCheckKey = nPKey;
                                            result = newReviewRec.LoadByKey();
                                        }
                                        else
                                        {
                                            IComponent oChild;
                                            result = objGrid.FindSelectedComponent(nPKey, obj.ProcessStateReviewStatusChecks, out oChild);
                                            // When a matching child exists in
                                            // ProcessStateReviewStatusChecks, the row's values are
                                            // applied to that member directly.
                                            if (oChild != null)
                                                newReviewRec = (IProcessStateReviewStatusCheck)oChild;
                                        }
                                    }
                                }
                                // *populate Entity with data from row
                                foreach (GridState.GridCell cell in row.Cells)
                                {
                                    if (!result.IsSuccess)
                                        break;
                                    result = newReviewRec.SetProperty(cell.Column.Bind, cell.Value);
                                }
                                if (result.IsSuccess)
                                {
                                    // A real review code takes the parent's application type; an
                                    // empty or single-space code is cleared and set to key 1.
                                    if (newReviewRec.ReviewType.Code.Length > 0 && newReviewRec.ReviewType.Code.CompareTo(" ") != 0)
                                        newReviewRec.ReviewType.ApplicationType = obj.ProcessState.ApplicationType;
                                    else
                                    {
                                        newReviewRec.ReviewType.Clear();
                                        newReviewRec.ReviewType.ReviewTypeKey = 1;
                                    }
                                    // The parent and bAdd let ValidateReviews tell an insert apart
                                    // from an update of an existing review check.
                                    valResult = ValidateReviews(newReviewRec, obj, bAdd);
                                    if (result.IsSuccess && valResult.IsSuccess && !valResult.IsNoDataFound)
                                    {
                                        if (!obj.IsLoaded)
                                        {
                                            if (bAdd)
                                            {
                                                newReviewRec.ProcessStateReviewStatusCheckKey = NextProcessStateStatusCheckKey;
                                                result = obj.ProcessStateReviewStatusChecks.Add(newReviewRec);
                                            }
                                            // The grid's edits are accepted even when this was an
                                            // update, because an in-memory child needs no further
                                            // save.
                                            objGrid.AcceptEdits();
                                            objGrid.Refresh(true);
                                        }
                                        else
                                        {
                                            // The parent's stored key is copied onto the review
                                            // record before any database write.
                                            newReviewRec.ProcessStateStatusCheck.ProcessStateStatusCheckKey = obj.ProcessStateStatusCheckKey;
                                            if (bAdd)
                                            {
                                                result = newReviewRec.BeginTransaction();
                                                if (result.IsSuccess)
                                                {
                                                    result = newReviewRec.Add();
                                                    if (result.IsSuccess)
                                                    {
                                                        result = newReviewRec.CommitTransaction();
                                                        if (result.IsSuccess)
                                                        {
                                                            result = obj.ProcessStateReviewStatusChecks.Add(newReviewRec);
                                                            objGrid.AcceptEdits();
                                                            objGrid.Refresh(true);
                                                        }
                                                    }
                                                    else
                                                        newReviewRec.RollBackTransaction();
                                                }
                                            }
                                            else
                                            {
                                                result = newReviewRec.BeginTransaction();
                                                if (result.IsSuccess)
                                                {
                                                    result = newReviewRec.Update();
                                                    if (result.IsSuccess)
                                                    {
                                                        result = newReviewRec.CommitTransaction();
                                                        if (result.IsSuccess)
                                                        {
                                                            // Reloading the parent, rather than editing its
                                                            // collection, keeps its review children in line with
                                                            // the committed row.
                                                            result = obj.LoadByKey();
                                                            objGrid.AcceptEdits();
                                                            objGrid.Refresh(true);
                                                        }
                                                    }
                                                    else
                                                        newReviewRec.RollBackTransaction();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception eX)
                    {
                        // Any exception from the review rows becomes a terminal Result and stops
                        // the remaining rows.
                        result = new Result(30138, ResultSeverity.Terminal, "Exception adding grid data", eX);
                    }
                }
            }

            // Returns the Result of the last step that ran: a failed load, copy or save, the
            // exception Result, or Success.
            return result;
        }
  
        // *ProcessState ProcessStateCondStatusCheck functions
        // *Validate conditions
        private Result ValidateConditions(IProcessStateConditionStatusCheck oCond, IProcessStateStatusCheck obj, bool bAdd)
        {
            // Checks a condition status-check record in three stages (condition type, approval
            // code, duplicates), and each stage runs only if the previous Result is successful and
            // found data. Failures are reported both in the returned Result and as a validation
            // message on the gCheckTypeCond grid.
            Result result = Result.Success;
            string sGridName;
            string sKey;

            // *check baseline data entered for condition type
            if (oCond.ConditionType != null && oCond.ConditionType.Code.Length > 0)
            {
                // The condition type is validated through a separate component built from the
                // record's code and application type, so the record is not changed unless
                // validation passes.
                IConditionType oConditionType = (IConditionType)ServerApplication.NewComponent("Welririx.CDR.Use.ConditionType", null, CurrentUser);
                if (oConditionType != null)
                {
                    oConditionType.Code = oCond.ConditionType.Code;
                    oConditionType.ApplicationType = oCond.ConditionType.ApplicationType;
                    result = oConditionType.ValidateConditionType();
                    // An invalid or unknown code flags the gcConditionType cell; the failed or
                    // no-data Result is kept, so the later stages are skipped and it is returned.
                    if (result.HasFailed || result.IsNoDataFound)
                    {
                        sGridName = GetGridName("gCheckTypeCond");
                        sKey = sGridName + "!gcConditionType";
                        SetValidationMessage(sKey, "Invalid value for Condition Type");
                    }
                    else if (oCond.ConditionType.ConditionTypeKey > 1)
                    {
                        // A key above 1 means the record already points at a stored condition
                        // type, which is loaded here to compare it with what the row shows.
                        IConditionType oType = (IConditionType)ServerApplication.NewComponent("Welririx.CDR.Use.ConditionType", null, CurrentUser);
                        if (oType != null)
                        {
                            oType.ConditionTypeKey = oCond.ConditionType.ConditionTypeKey;
                            oType.LoadByKey();
                            // Compares code and description without regard to case. For example, a
                            // row with code "ab" and description "x" matches a stored type
                            // "AB"/"X" at key 5, and the record keeps key 5's type.
                            if (oCond.ConditionType.Code.ToUpper().Equals(oType.Code.ToUpper()) && oCond.ConditionType.Description.ToUpper().Equals(oType.Description.ToUpper()))
                                oCond.ConditionType = oType;
                            else
                            {
                                // When the stored type at that key no longer matches, the type
                                // found from the code is loaded and used instead.
                                oConditionType.LoadByKey();
                                oCond.ConditionType = oConditionType;
                            }
                        }
                    }
                    else
                    {
                        // Key 1 or less means no stored link yet, so the type found from the code
                        // is loaded and attached.
                        oConditionType.LoadByKey();
                        oCond.ConditionType = oConditionType;
                    }
                }
            }

            // *check baseline data entered for approval code
            if (result.IsSuccess && !result.IsNoDataFound && oCond.ApprovalCode.Code != null && oCond.ApprovalCode.Code.Length > 0)
            {
                // An approval code is checked only when one is entered; an empty code skips this
                // stage and leaves result unchanged.
                result = oCond.ApprovalCode.CheckInDatabase();
                // A missing or failed approval code flags the gcApproval cell and keeps result
                // failed, which skips the duplicate check.
                if (result.HasFailed || result.IsNoDataFound)
                {
                    sGridName = GetGridName("gCheckTypeCond");
                    sKey = sGridName + "!gcApproval";
                    SetValidationMessage(sKey, "Invalid value for Approval Code");
                }
            }

            // *check for duplicate data in list of existing conditions and approval codes
            if (result.IsSuccess && !result.IsNoDataFound)
            {
                // Scans every existing condition check on the parent and stops at the first
                // duplicate found.
                foreach (IProcessStateConditionStatusCheck cond in obj.ProcessStateConditionStatusChecks)
                {
                    //Condition Type key check if  Add || (Update and keys don't match) 
                    if (!bAdd && cond.ProcessStateConditionStatusCheckKey != oCond.ProcessStateConditionStatusCheckKey || bAdd)
                    {
                        // Only entries with the same condition type key can be duplicates; what
                        // counts as a duplicate depends on the parent's CheckType.
                        if (cond.ConditionType.ConditionTypeKey == oCond.ConditionType.ConditionTypeKey)
                        {
                            // For ConditionType checks, a second entry with the same condition
                            // type is rejected with an Error Result of code 21.
                            if (obj.CheckType == ProcessStateCheckType.ConditionType)
                            {
                                // *duplicate processstate condition type entry found
                                result = new Result(21, ResultSeverity.Error, "Found existing Condition Type check");
                                sGridName = GetGridName("gCheckTypeCond");
                                sKey = sGridName + "!gcConditionType";
                                SetValidationMessage(sKey, "Found existing Condition Type check");
                                break;
                            }
                            else if (obj.CheckType == ProcessStateCheckType.ConditionApproval)
                            {
                                // For ConditionApproval checks, entries clash when both approval
                                // codes are blank (the existing one empty or a single space) or
                                // when the codes are equal ignoring case, such as "a1" and "A1".
                                // Other CheckType values never produce a duplicate.
                                if ((oCond.ApprovalCode.Code.Length == 0 && (cond.ApprovalCode.Code.Length == 0 || cond.ApprovalCode.Code.CompareTo(" ") == 0)) || 
                                    (oCond.ApprovalCode.Code.Length > 0 && cond.ApprovalCode.Code.ToUpper() == oCond.ApprovalCode.Code.ToUpper()))
                                {
                                    // *duplicate processstate condition type and approval code entry found
                                    result = new Result(21, ResultSeverity.Error, "Found existing Condition Type and Approval Code check");
                                    sGridName = GetGridName("gCheckTypeCond");
                                    sKey = sGridName + "!gcConditionType";
                                    SetValidationMessage(sKey, "Found existing Condition Type and Approval Code check");
                                    // The first duplicate is enough, and its Error Result is what
                                    // the method returns.
                                    break; //Exit the Loop
                                }
                            }
                        }
                    }
                }
            }

            // *return result
            return result;
        }
    }
}
