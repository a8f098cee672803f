/*
 * Saves review-type-to-code-violation-group links from the grReviewTypeCVGrps grid, builds the
 * code violation branches of the process manager tree, fills the application, review and
 * inspection detail grids for a selected tree node, and runs a status code search popup.
 * ReviewCVGrpAdd and ReviewCVGrpUpdate share one flow: take a single added or updated grid row and
 * validate its review type and code violation group. They then check for a duplicate link with
 * doesReviewLinkExist, save inside a transaction, reload the grid's collection by application type
 * and refresh the grid. The detail grid loaders take a numeric key from the text between a node
 * prefix and suffix, fill a detail collection registered in CompList, and swap a page into the
 * uccTypes view. OnCaseStatusCodePopup stores the calling control's ID in session, and
 * CaseStatusCodePopupClosed reads it back to write the chosen key into that control.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Core = Welririx.Core;
using Welririx.Core;
using CDRCommonApplet;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core.Business;

namespace Welririx.CDR.Use
{
    public partial class UseProcessManagerApplet : CDRProcessManagerAppletBase
    {
        /// <summary>
        /// Action Code: 60 ReviewCVGrpAdd
        /// Add the New Review code Violation Group
        /// </summary>
        public Result ReviewCVGrpAdd()
        {
            // Result starts as success, and this value is what gets returned when the component
            // checks below fail, even though a message box is shown.
            Result res = Result.Success;
            // The link component is taken from CompList under m_ReviewTypeCVGroupId. A fresh
            // ReviewTypeCodeViolationGroup is created only when nothing is registered under that
            // ID.
            IReviewTypeCodeViolationGroup oReviewTypeCVGroup = (IReviewTypeCodeViolationGroup)CompList.GetByID(m_ReviewTypeCVGroupId);
            if (oReviewTypeCVGroup == null)
            {
                oReviewTypeCVGroup = (IReviewTypeCodeViolationGroup)NewComponent("Welririx.CDR.Use.ReviewTypeCodeViolationGroup", CurrentUser);
            }
            // The collection behind the grid must already be registered in CompList. It is
            // reloaded after the save so the grid shows what was stored.
            IReviewTypeCodeViolationGroupCollection oReviewTypeCVGroupCollection = (IReviewTypeCodeViolationGroupCollection)CompList.GetByID(m_ReviewTypeCVGroupCollId);
            // This CodeViolationGroup component is used only to check that the group code typed
            // into the grid row exists.
            ICodeViolationGroup oCodeVioGroup = (ICodeViolationGroup)NewComponent("Welririx.CDR.Use.CodeViolationGroup", CurrentUser);
            if (oReviewTypeCVGroup != null && oReviewTypeCVGroupCollection != null && oCodeVioGroup != null)
            {
                // This is an unboxing cast, so it throws when the AppTypeKey state value is absent
                // or holds another type. It sits outside the try block, so such an exception
                // leaves the method.
                int appTypeKey = (int)GetStateValue("AppTypeKey");
                int revTypeKey = oReviewTypeCVGroup.ReviewType.ReviewTypeKey;
                //QuickAdd                
                try
                {
                    // The grid state is found by a control name that contains grReviewTypeCVGrps,
                    // so the full control ID is not needed here.
                    GridState grdGrid = (GridState)GetControlValueContaining("grReviewTypeCVGrps");
                    // Exactly one added row is accepted. Zero or several rows fall through to the
                    // message below, so the loop that follows runs once.
                    if (grdGrid != null && grdGrid.AddedRows.Count == 1)
                    {
                        // The transaction is opened on the link component, and every path inside
                        // ends in a commit or a rollback, including the exception handler.
                        oReviewTypeCVGroup.BeginTransaction();
                        try
                        {
                            string propName;
                            //Execute the Add for the number of added Review CVGroups               
                            foreach (Welririx.UI.Web.Controls.GridState.GridRow oRow in grdGrid.AddedRows)
                            {
                                // Column.Bind gives the property name the grid column is bound to,
                                // so the effective and expiry dates are written through
                                // SetProperty without naming the properties here.
                                propName = oRow.Cells["gcEffDate"].Column.Bind;
                                res = oReviewTypeCVGroup.SetProperty(propName, oRow.Cells["gcEffDate"].Value);
                                propName = oRow.Cells["gcExpDate"].Column.Bind;
                                res = oReviewTypeCVGroup.SetProperty(propName, oRow.Cells["gcExpDate"].Value);
                                // The review type code and application type key are set on the
                                // nested ReviewType so ValidateReviewType can resolve the code
                                // within this application type.
                                oReviewTypeCVGroup.ReviewType.Code = (string)oRow.Cells["gcReviewType"].Value;
                                oReviewTypeCVGroup.ReviewType.ApplicationType.ApplicationTypeKey = appTypeKey;
                                IReviewType reviewType = (IReviewType)Core.ServerApplication.NewComponent("Welririx.CDR.Use.ReviewType", null, CurrentUser);
                                if (reviewType != null)
                                {
                                    reviewType = oReviewTypeCVGroup.ReviewType;
                                }
                                // ValidateReviewType resolves the review type through the ref
                                // argument. A result flagged IsNoDataFound means the code was not
                                // found in this application type or has expired, as the message
                                // below reports.
                                res = ValidateReviewType(ref reviewType, oReviewTypeCVGroup.ReviewType.ApplicationType, false, "");
                                if (res.IsSuccess)
                                {
                                    oReviewTypeCVGroup.ReviewType = reviewType;
                                }

                                if (res.IsNoDataFound)
                                {
                                    OpenMessageBox("Unable to find " + (string)oRow.Cells["gcReviewType"].Value + " Review type in this Application type. Or Review Type is expired.");
                                }
                                // The code violation group is checked only when the review type
                                // resolved with data.
                                if (res.IsSuccess && !res.IsNoDataFound)
                                {
                                    oCodeVioGroup.Code = (string)oRow.Cells["gcCVGrp"].Value;
                                    // The group is loaded by code; a success result flagged
                                    // IsNoDataFound means no group has this code.
                                    res = oCodeVioGroup.Load();
                                    if (res.IsSuccess && res.IsNoDataFound)
                                    {
                                        OpenMessageBox("Unable to find Code Violation Group " + (string)oRow.Cells["gcCVGrp"].Value + ".");
                                    }
                                    else
                                    {
                                        // The group code is set on the link before the duplicate
                                        // check, so the lookup uses the same pair that would be
                                        // saved.
                                        oReviewTypeCVGroup.CodeViolationGroup.Code = (string)oRow.Cells["gcCVGrp"].Value;
                                        // doesReviewLinkExist returns the key of an existing link
                                        // for this review type and group, and 0 otherwise. For
                                        // example, if review type key 12 is already linked to
                                        // group "ABC" as key 40, this returns 40 and the add is
                                        // refused.
                                        int reviewTypeCVGroupKey = doesReviewLinkExist(oReviewTypeCVGroup.ReviewType.ReviewTypeKey, oReviewTypeCVGroup.CodeViolationGroup.Code);
                                        if (reviewTypeCVGroupKey == 0)
                                        {
                                            // Add is called only when no link exists yet for this
                                            // review type and group pair.
                                            res = oReviewTypeCVGroup.Add();
                                        }
                                        else
                                        {
                                            OpenMessageBox("Unable to add Review Type. The Review Type " + (string)oRow.Cells["gcReviewType"].Value + " already exist in Code Violation Group " + (string)oRow.Cells["gcCVGrp"].Value + ".");
                                        }
                                    }
                                }
                            }
                            //Commit or RollBack                          
                            if (res.IsSuccess && !res.IsNoDataFound)
                            {
                                oReviewTypeCVGroup.CommitTransaction();
                            }
                            else
                            {
                                oReviewTypeCVGroup.RollBackTransaction();
                            }
                            // The collection is cleared and reloaded for the application type so
                            // the grid bound to it reflects the committed or rolled-back state.
                            // Refresh(true) then redraws the grid.
                            oReviewTypeCVGroupCollection.Clear();
                            oReviewTypeCVGroupCollection.LoadByAppType(appTypeKey);
                            grdGrid.Refresh(true);
                        }
                        catch (Exception exc)
                        {
                            // On an exception the transaction is rolled back and the error is
                            // shown; res keeps the last value assigned before the failure.
                            oReviewTypeCVGroup.RollBackTransaction();
                            OpenErrorBox(exc);
                        }
                    }
                    else
                    {
                        OpenMessageBox("Unable to find grid or rows to add to grid.");
                    }
                }
                catch (Exception exc)
                {
                    // The outer handler covers failures in the grid lookup, outside the
                    // transaction.
                    OpenErrorBox(exc);
                }
                // The shared link component held in CompList is cleared after every attempt so the
                // next action starts from empty values.
                oReviewTypeCVGroup.Clear();
            }
            else
            {
                OpenMessageBox("Unable to load all components.");
            }
            return res;
        }

        /// <summary>
        /// Action Code: 61 - ReviewCVGrpUpdate
        /// Updates the Grid State. Updates the Class and the DataSet.
        /// </summary>
        public Result ReviewCVGrpUpdate()
        {
            // Result starts as success and is returned unchanged when the component checks below
            // fail.
            Result res = Result.Success;
            //Apply changes                 
            IReviewTypeCodeViolationGroup oReviewTypeCVGroup = (IReviewTypeCodeViolationGroup)CompList.GetByID(m_ReviewTypeCVGroupId);
            if (oReviewTypeCVGroup == null)
            {
                oReviewTypeCVGroup = (IReviewTypeCodeViolationGroup)NewComponent("Welririx.CDR.Use.ReviewTypeCodeViolationGroup", CurrentUser);
            }
            // The grid's collection must already be in CompList, since it is reloaded after the
            // update.
            IReviewTypeCodeViolationGroupCollection oReviewTypeCVGroupCollection = (IReviewTypeCodeViolationGroupCollection)CompList.GetByID(m_ReviewTypeCVGroupCollId);
            ICodeViolationGroup oCodeVioGroup = (ICodeViolationGroup)NewComponent("Welririx.CDR.Use.CodeViolationGroup", CurrentUser);
            if (oReviewTypeCVGroup != null && oReviewTypeCVGroupCollection != null && oCodeVioGroup != null)
            {
                // This unboxing cast throws when AppTypeKey is absent or not an int, and it sits
                // outside the try block.
                int appTypeKey = (int)GetStateValue("AppTypeKey");
                int revTypeKey = oReviewTypeCVGroup.ReviewType.ReviewTypeKey;
                try
                {
                    GridState grdGrid = (GridState)GetControlValueContaining("grReviewTypeCVGrps");
                    // Exactly one updated row is accepted; otherwise the message below is shown
                    // and nothing is saved.
                    if (grdGrid != null && grdGrid.UpdatedRows.Count == 1)
                    {
                        oReviewTypeCVGroup.BeginTransaction();
                        try
                        {
                            string propName;

                            //Execute the Update for the number of updated Review CVGroups               
                            foreach (GridState.GridRow oRow in grdGrid.UpdatedRows)
                            {
                                // The component is cleared before each row so values from earlier
                                // state do not carry into the load by key.
                                oReviewTypeCVGroup.Clear();
                                propName = oRow.Cells["gcKey"].Column.Bind;
                                // The gcKey cell holds the link's primary key, written through its
                                // bound property before Load.
                                res = oReviewTypeCVGroup.SetProperty(propName, oRow.Cells["gcKey"].Value);
                                res = oReviewTypeCVGroup.Load();
                                // Edits are applied only when the existing record loads. Otherwise
                                // "Record not found." is shown, and the failed load result drives
                                // the rollback below.
                                if (res.IsSuccess && !res.IsNoDataFound)
                                {
                                    propName = oRow.Cells["gcEffDate"].Column.Bind;
                                    res = oReviewTypeCVGroup.SetProperty(propName, oRow.Cells["gcEffDate"].Value);
                                    propName = oRow.Cells["gcExpDate"].Column.Bind;
                                    res = oReviewTypeCVGroup.SetProperty(propName, oRow.Cells["gcExpDate"].Value);
                                    // The new review type code and the application type key are
                                    // set on the loaded link's ReviewType so ValidateReviewType
                                    // can resolve them.
                                    oReviewTypeCVGroup.ReviewType.Code = (string)oRow.Cells["gcReviewType"].Value;
                                    oReviewTypeCVGroup.ReviewType.ApplicationType.ApplicationTypeKey = appTypeKey;
                                    IReviewType reviewType = (IReviewType)Core.ServerApplication.NewComponent("Welririx.CDR.Use.ReviewType", null, CurrentUser);
                                    if (reviewType != null)
                                    {
                                        reviewType = oReviewTypeCVGroup.ReviewType;
                                    }
                                    // ValidateReviewType resolves the edited review type through
                                    // the ref argument, with IsNoDataFound meaning not found or
                                    // expired.
                                    res = ValidateReviewType(ref reviewType, oReviewTypeCVGroup.ReviewType.ApplicationType, false, "");
                                    if (res.IsSuccess)
                                    {
                                        oReviewTypeCVGroup.ReviewType = reviewType;
                                    }

                                    if (res.IsNoDataFound)
                                    {
                                        OpenMessageBox("Unable to find " + (string)oRow.Cells["gcReviewType"].Value + " Review type in this Application type. Or Review Type is expired.");
                                    }
                                    if (res.IsSuccess && !res.IsNoDataFound)
                                    {
                                        oCodeVioGroup.Code = (string)oRow.Cells["gcCVGrp"].Value;
                                        // The group code from the row is loaded; a success result
                                        // with no data means the code does not exist.
                                        res = oCodeVioGroup.Load();
                                        if (res.IsSuccess && res.IsNoDataFound)
                                        {
                                            OpenMessageBox("Unable to find Code Violation Group " + (string)oRow.Cells["gcCVGrp"].Value + ".");
                                        }
                                        else
                                        {
                                            oReviewTypeCVGroup.CodeViolationGroup.Code = (string)oRow.Cells["gcCVGrp"].Value;
                                            // The duplicate lookup uses the new review type key
                                            // and group code from the edited row.
                                            int reviewTypeCVGroupKey = doesReviewLinkExist(oReviewTypeCVGroup.ReviewType.ReviewTypeKey, oReviewTypeCVGroup.CodeViolationGroup.Code);
                                            // The update is allowed when no link exists (0) or
                                            // when the found link is this row itself. With row key
                                            // 40, a lookup result of 40 updates, while 41 means
                                            // another row already links the pair and the update is
                                            // refused. The cast requires gcKey to hold an int.
                                            if (reviewTypeCVGroupKey == (int)(oRow.Cells["gcKey"].Value) || reviewTypeCVGroupKey == 0)
                                            {
                                                res = oReviewTypeCVGroup.Update();
                                            }
                                            else
                                            {
                                                OpenMessageBox("Unable to update Review Type. The Review Type " + (string)oRow.Cells["gcReviewType"].Value + " already exist in Code Violation Group " + (string)oRow.Cells["gcCVGrp"].Value + ".");
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    OpenMessageBox("Record not found.");
                                }
                            }
                            //Commit or RollBack                          
                            if (res.IsSuccess && !res.IsNoDataFound)
                            {
                                // Here the commit and rollback results are assigned to res, so the
                                // caller receives the outcome of the transaction call itself.
                                res = oReviewTypeCVGroup.CommitTransaction();
                            }
                            else
                            {
                                res = oReviewTypeCVGroup.RollBackTransaction();
                            }
                            // The collection is reloaded by application type and the grid redrawn
                            // so it shows the stored rows after commit or rollback.
                            oReviewTypeCVGroupCollection.Clear();
                            oReviewTypeCVGroupCollection.LoadByAppType(appTypeKey);
                            grdGrid.Refresh(true);
                        }
                        catch (Exception exc)
                        {
                            // Any exception inside the transaction rolls it back before the error
                            // box is shown.
                            oReviewTypeCVGroup.RollBackTransaction();
                            OpenErrorBox(exc);
                        }
                    }
                    else
                    {
                        OpenMessageBox("Unable to find grid or rows to add to grid.");
                    }
                }
                catch (Exception exc)
                {
                    OpenErrorBox(exc);
                }
                // The shared link component is cleared after each attempt, whatever the outcome.
                oReviewTypeCVGroup.Clear();
            }
            else
            {
                OpenMessageBox("Unable to load all components.");
            }
            return res;
        }


        /// <summary>
        /// Return the Primary Key of that assoc. iff it exist. Else return 0;
        /// </summary>
        public int doesReviewLinkExist(int typeKey, string cvGroup)
        {
            // A fresh link component is used so the lookup does not disturb the shared one held in
            // CompList. The group code and review type key are set, LoadByID runs, and the key it
            // holds afterwards is returned; callers treat 0 as no link.
            IReviewTypeCodeViolationGroup oRevTypeCVGroup = (IReviewTypeCodeViolationGroup)NewComponent("Welririx.CDR.Use.ReviewTypeCodeViolationGroup", CurrentUser);
            oRevTypeCVGroup.CodeViolationGroup.Code = cvGroup;
            oRevTypeCVGroup.CodeViolationGroup = oRevTypeCVGroup.CodeViolationGroup;
            oRevTypeCVGroup.ReviewType.ReviewTypeKey = typeKey;
            oRevTypeCVGroup.ReviewType = oRevTypeCVGroup.ReviewType;
            oRevTypeCVGroup.LoadByID();
            return oRevTypeCVGroup.ReviewTypeCodeViolationGroupKey;
        }

        /// <summary>
        /// Adds a "Code Violation Groups" child under nodeID when the user has either the
        /// inspection or the review access right. A user with neither gets no node and still a
        /// success result.
        /// </summary>
        private Result AddCodeViolationNode(int dApTypeKey, int dProcStateKey, string nodeID)
        {
            // Every path returns this success value, including after an exception, which is
            // reported only through the error box.
            Result res = Result.Success;

            try
            {
                if (CurrentUser.HasAccess(ViewCodeViolGrps_InspAccessID) || CurrentUser.HasAccess(ViewCodeViolGrps_RevsAccessID))
                {
                    // For the Application process state, the new node is named "GRP_" plus nodeID
                    // without its first four characters; for example, "XYZ_17" becomes "GRP_17".
                    // No CmdNoMoreTreeNodes is sent, so this node can take children.
                    if (dProcStateKey == (int)ProcessState.Application)
                    {
                        TreeNodeWeb node = new TreeNodeWeb(("GRP_" + nodeID.Substring(4)), "Code Violation Groups");
                        node.IconUrl = "none";
                        Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, node, true));
                    }
                    else
                    {
                        // For other process states, the key joins the two numbers; application
                        // type 3 and process state 5 give "PSI_3@PS5".
                        string key = "PSI_" + dApTypeKey.ToString() + "@PS" + dProcStateKey.ToString();
                        TreeNodeWeb node = new TreeNodeWeb(key, "Code Violation Groups");
                        node.IconUrl = "none";
                        Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, node, true));
                        // CmdNoMoreTreeNodes marks the node as having no children, so the tree
                        // shows no expand action for it.
                        Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, key));
                    }
                }
                return res;
            }
            catch (Exception ex)
            {
                // A nodeID shorter than four characters makes Substring throw, and that lands here
                // with the result still success.
                OpenErrorBox(ex);
                return res;
            }
        }

        /// <summary>
        /// Adds the "Inspections" category under nodeID, only for users with the inspection access
        /// right. The suffix taken from nodeID is the same as for the "GRP_" node, so the new ID is
        /// "VCAT_" followed by it.
        /// </summary>
        private Result AddInspCodeViolationCategoryNode(string nodeID)
        {
            Result res = Result.Success;

            try
            {
                if (CurrentUser.HasAccess(ViewCodeViolGrps_InspAccessID))
                {
                    TreeNodeWeb node = new TreeNodeWeb("VCAT_" + nodeID.Substring(4), "Inspections");
                    node.IconUrl = "none";
                    Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, node, true));

                    // The category is marked as having no children so it shows as a leaf.
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "VCAT_" + nodeID.Substring(4)));
                }
                return res;
            }
            catch (Exception ex)
            {
                // Errors, including a nodeID shorter than four characters, are shown and a success
                // result is still returned.
                OpenErrorBox(ex);
                return res;
            }
        }

        /// <summary>
        /// Adds the "Reviews" category under nodeID, only for users with the review access right,
        /// using the ID "RCAT_" plus nodeID without its first four characters.
        /// </summary>
        private Result AddReviewCodeViolationCategoryNode(string nodeID)
        {
            Result res = Result.Success;

            try
            {
                if (CurrentUser.HasAccess(ViewCodeViolGrps_RevsAccessID))
                {
                    TreeNodeWeb node = new TreeNodeWeb("RCAT_" + nodeID.Substring(4), "Reviews");
                    node.IconUrl = "none";
                    Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, node, true));

                    // The Reviews category is marked as a leaf with CmdNoMoreTreeNodes.
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "RCAT_" + nodeID.Substring(4)));
                }
                return res;
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
                return res;
            }
        }

        /// <summary>
        /// bHandled is set to true before anything else, so the caller sees the node as handled
        /// even when neither suffix matches or an exception is shown.
        /// </summary>
        private void LoadApplicationDetailsGrid(string nodeID, out bool bHandled)
        {
            bHandled = true;

            try
            {
                IApplicationDetailTypeCollection applDetailsColl = null;
                // A node ending in the application type suffix loads details filtered by
                // application type; the process state branch below filters by process state
                // instead.
                if (nodeID.EndsWith(m_ApplicationTypeNodeSuffix)) // process related node type has been selected                 
                {
                    //Collection of AD (empty).
                    applDetailsColl = (IApplicationDetailTypeCollection)CompList.GetByID(m_APPLICATIONDETAILTYPECOLLECTION_ID);
                    // The collection is reused from CompList when present, or else created and
                    // registered so the swapped-in page can find it under
                    // m_APPLICATIONDETAILTYPECOLLECTION_ID.
                    if (applDetailsColl == null)
                    {
                        applDetailsColl = (IApplicationDetailTypeCollection)NewComponent(ApplDetailTypeCollectionMoniker);
                        if (applDetailsColl != null)
                        {
                            CompList.Add(applDetailsColl, m_APPLICATIONDETAILTYPECOLLECTION_ID);
                        }
                    }
                    // Clearing first makes sure the collection holds only the details for this
                    // node after Load.
                    applDetailsColl.Clear();
                    // The key is the text between the prefix and the suffix; a nodeID made of the
                    // prefix, "42" and the suffix yields 42. Non-numeric text makes int.Parse
                    // throw, and the handler below reports it.
                    applDetailsColl.ApplicationType = (int.Parse(nodeID.Substring(m_ApplicationDetailsNodePrefix.Length, nodeID.Length - m_ApplicationDetailsNodePrefix.Length - m_ApplicationTypeNodeSuffix.Length)));
                    applDetailsColl.Load();                    
                    //SWAP
                    CmdSwapView cmd;
                    // SwapView loads the application-type details page into the uccTypes
                    // container.
                    SwapView("uccTypes", PagePath + ApplicationDetailsATPage, out cmd);
                }
                else if (nodeID.EndsWith(m_ProcessStateNodeSuffix)) // process state node type has been selected
                {
                    // The node's display text is saved under PROCESSSTATE so the details page's
                    // Back button can return to it.
                    SaveStateValue("PROCESSSTATE", m_DetailsGroupNodeDisplayText); //Save ProcessState - Back button in Details

                    applDetailsColl = (IApplicationDetailTypeCollection)CompList.GetByID(m_APPLICATIONDETAILTYPECOLLECTION_ID);
                    if (applDetailsColl == null)
                    {
                        applDetailsColl = (IApplicationDetailTypeCollection)NewComponent(ApplDetailTypeCollectionMoniker);
                        if (applDetailsColl != null)
                        {
                            CompList.Add(applDetailsColl, m_APPLICATIONDETAILTYPECOLLECTION_ID);
                        }
                    }
                    applDetailsColl.Clear();
                    // AddOnProcessState filters the collection by the process state key parsed
                    // from between the prefix and the process state suffix.
                    applDetailsColl.AddOnProcessState = (int.Parse(nodeID.Substring(m_ApplicationDetailsNodePrefix.Length, nodeID.Length - m_ApplicationDetailsNodePrefix.Length - m_ProcessStateNodeSuffix.Length)));
                    applDetailsColl.Load();
                    //SWAP
                    CmdSwapView cmd;
                    // The process-state details page is swapped into uccTypes after the collection
                    // is loaded.
                    SwapView("uccTypes", PagePath + ApplicationDetailsPSPage, out cmd);
                }
            }
            catch (Exception exception)
            {
                OpenErrorBox(exception);
            }
        }

        /// <summary>
        /// bHandled is always set to true. A new review detail collection is created on each call
        /// and registered in CompList under m_REVIEWDETAILTYPECOLLECTION_ID for the page that is
        /// swapped in.
        /// </summary>
        private void LoadReviewDetailsGrid(string nodeID, out bool bHandled)
        {
            bHandled = true;

            try
            {
                IReviewDetailTypeCollection revDetailsColl = null;
                if (nodeID.EndsWith(m_ApplicationTypeNodeSuffix)) // process related node type has been selected                 
                {
                    if (revDetailsColl == null)
                    {
                        revDetailsColl = (IReviewDetailTypeCollection)NewComponent(ReviewDetailTypeCollectionMoniker);
                        if (revDetailsColl != null)
                        {
                            CompList.Add(revDetailsColl, m_REVIEWDETAILTYPECOLLECTION_ID);
                        }
                    }
                    revDetailsColl.Clear();
                    // The application type key is the text between the review details prefix and
                    // the application type suffix; int.Parse throws on non-numeric text.
                    int appType = (int.Parse(nodeID.Substring(m_ReviewDetailsNodePrefix.Length, nodeID.Length - m_ReviewDetailsNodePrefix.Length - m_ApplicationTypeNodeSuffix.Length)));
                    // The application type is loaded by key, and the detail types of all its
                    // review types are flattened into one collection. Two review types with three
                    // details each give six entries.
                    IApplicationType appTypeComp = (IApplicationType)NewComponent(ApplicationTypeMoniker);
                    appTypeComp.PrimaryKey = appType;
                    appTypeComp.LoadByKey();
                    foreach (IReviewType revType in appTypeComp.ReviewTypes)
                    {
                        foreach (IReviewDetailType rDType in revType.ReviewDetailTypes)
                        {
                            revDetailsColl.Add(rDType);
                        }
                    }
                    //SWAP
                    CmdSwapView cmd;
                    SwapView("uccTypes", PagePath + ReviewDetailsATPage, out cmd);
                }
                else if (nodeID.EndsWith(m_ProcessStateNodeSuffix)) // process state node type has been selected
                {
                    // The display text is saved under PROCESSSTATE so the Back button on the
                    // details page can return here.
                    SaveStateValue("PROCESSSTATE", m_DetailsGroupNodeDisplayText); //Save ProcessState - Back button in Details

                    if (revDetailsColl == null)
                    {
                        revDetailsColl = (IReviewDetailTypeCollection)NewComponent(ReviewDetailTypeCollectionMoniker);
                        if (revDetailsColl != null)
                        {
                            CompList.Add(revDetailsColl, m_REVIEWDETAILTYPECOLLECTION_ID);
                        }
                    }
                    revDetailsColl.Clear();
                    // The process state key is parsed from between the review details prefix and
                    // the process state suffix.
                    int psKey = (int.Parse(nodeID.Substring(m_ReviewDetailsNodePrefix.Length, nodeID.Length - m_ReviewDetailsNodePrefix.Length - m_ProcessStateNodeSuffix.Length)));
                    // The process state component is loaded by key, and the detail types of each
                    // of its review types are copied into the collection.
                    IApplicationProcessState psTypeComp = (IApplicationProcessState)NewComponent(ProcessStateMoniker);
                    psTypeComp.PrimaryKey = psKey;
                    psTypeComp.LoadByKey();
                    foreach (IReviewType revType in psTypeComp.ReviewTypes)
                    {
                        foreach (IReviewDetailType rDType in revType.ReviewDetailTypes)
                        {
                            revDetailsColl.Add(rDType);
                        }
                    }
                    //SWAP
                    CmdSwapView cmd;
                    // The process-state review details page is swapped into uccTypes.
                    SwapView("uccTypes", PagePath + ReviewDetailsPSPage, out cmd);
                }
            }
            catch (Exception exception)
            {
                OpenErrorBox(exception);
            }
        }

        /// <summary>
        /// bHandled is always set to true. This mirrors the review loader, using inspection types
        /// and a new inspection detail collection registered under
        /// m_INSPECTIONDETAILTYPECOLLECTION_ID.
        /// </summary>
        private void LoadInspectionDetailsGrid(string nodeID, out bool bHandled)
        {
            bHandled = true;

            try
            {
                IInspectionDetailTypeCollection inspDetailsColl = null;
                if (nodeID.EndsWith(m_ApplicationTypeNodeSuffix)) // process related node type has been selected                 
                {
                    if (inspDetailsColl == null)
                    {
                        inspDetailsColl = (IInspectionDetailTypeCollection)NewComponent(InspectionDetailTypeCollectionMoniker);
                        if (inspDetailsColl != null)
                        {
                            CompList.Add(inspDetailsColl, m_INSPECTIONDETAILTYPECOLLECTION_ID);
                        }
                    }
                    inspDetailsColl.Clear();
                    // The application type key comes from between the inspection details prefix
                    // and the application type suffix.
                    int appType = (int.Parse(nodeID.Substring(m_InspectionDetailsNodePrefix.Length, nodeID.Length - m_InspectionDetailsNodePrefix.Length - m_ApplicationTypeNodeSuffix.Length)));
                    IApplicationType appTypeComp = (IApplicationType)NewComponent(ApplicationTypeMoniker);
                    appTypeComp.PrimaryKey = appType;
                    // The loaded application type's inspection types supply their detail types,
                    // which are all copied into one collection.
                    appTypeComp.LoadByKey();
                    foreach (IInspectionType inspType in appTypeComp.InspectionTypes)
                    {
                        foreach (IInspectionDetailType iDType in inspType.InspectionDetailTypes)
                        {
                            inspDetailsColl.Add(iDType);
                        }
                    }
                    //SWAP
                    CmdSwapView cmd;
                    SwapView("uccTypes", PagePath + InspectionDetailsATPage, out cmd);
                }
                else if (nodeID.EndsWith(m_ProcessStateNodeSuffix)) // process state node type has been selected
                {
                    // The display text is saved under PROCESSSTATE for the Back button on the
                    // details page.
                    SaveStateValue("PROCESSSTATE", m_DetailsGroupNodeDisplayText); //Save ProcessState - Back button in Details

                    if (inspDetailsColl == null)
                    {
                        inspDetailsColl = (IInspectionDetailTypeCollection)NewComponent(InspectionDetailTypeCollectionMoniker);
                        if (inspDetailsColl != null)
                        {
                            CompList.Add(inspDetailsColl, m_INSPECTIONDETAILTYPECOLLECTION_ID);
                        }
                    }
                    inspDetailsColl.Clear();
                    // The process state key is parsed from between the inspection details prefix
                    // and the process state suffix.
                    int psKey = (int.Parse(nodeID.Substring(m_InspectionDetailsNodePrefix.Length, nodeID.Length - m_InspectionDetailsNodePrefix.Length - m_ProcessStateNodeSuffix.Length)));
                    IApplicationProcessState psTypeComp = (IApplicationProcessState)NewComponent(ProcessStateMoniker);
                    psTypeComp.PrimaryKey = psKey;
                    // The process state is loaded by key, and the detail types of each of its
                    // inspection types are added to the collection.
                    psTypeComp.LoadByKey();
                    foreach (IInspectionType inspType in psTypeComp.InspectionTypes)
                    {
                        foreach (IInspectionDetailType iDType in inspType.InspectionDetailTypes)
                        {
                            inspDetailsColl.Add(iDType);
                        }
                    }
                    //SWAP
                    CmdSwapView cmd;
                    SwapView("uccTypes", PagePath + InspectionDetailsPSPage, out cmd);
                }
            }
            catch (Exception exception)
            {
                OpenErrorBox(exception);
            }
        }

        /// <summary>
        /// Adds the Inspections category and then the Reviews category under nodeID. Both helpers
        /// return success on every path, so both run, each gated by its own access right.
        /// </summary>
        private Result PopulateCodeViolationGroup(string nodeID)
        {
            Result res = Result.Success;
            res = AddInspCodeViolationCategoryNode(nodeID);
            if (res.IsSuccess)
            {
                res = AddReviewCodeViolationCategoryNode(nodeID);
            }
            return res;
        }

        /// <summary>
        /// Callback function pass to the closed event.
        /// </summary>
        public Result CaseStatusCodePopupClosed(params object[] val)
        {
            // An empty argument list leaves the controls untouched and returns success.
            Result res = Result.Success;
            if (val.Length > 0)
            {
                // The popup passes its grid state as the first argument; the direct cast throws if
                // it is another type.
                GridState grdMain = (GridState)val[0];

                // A key is written back only when the grid has a non-empty selected key.
                if (grdMain != null && grdMain.SelectedKey.ToString().Length > 0)
                {
                    // The target control ID comes from session, where OnCaseStatusCodePopup stored
                    // it before opening the popup.
                    SetControlValue((string)VContext.Session[SessionPopupSource], grdMain.SelectedKey);
                }
            }
            return res;
        }

        /// <summary>
        /// Creates the popup and sets its opened call back function.
        /// </summary>
        public Result OnCaseStatusCodePopup()
        {
            Result res = Result.Success;
            // The ID of the control that raised the event is kept in session because the closed
            // callback needs it to know which control to fill.
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            // Opens a search over StatusCode components on StatusCode.Code, registering
            // CaseStatusCodePopupClosed to receive the chosen grid state.
            res = SystemPopupSearch("Welririx.CDR.CodeEnforcement.StatusCode", "StatusCode.Code", new EventDelegate(CaseStatusCodePopupClosed));
            return res;
        }

        /// <summary>
        /// Returns if a node was selected or not. Since the same action code is done the top of this frame the tree node needs to be 
        /// evaluated. The applet uses trees which have nodes which share the same Action Code and pass in the available grid to know
        /// which entry the user selected.
        /// </summary>
        public Result NodeTypeMatch(TreeSelectionState tss, string sGridName, string sColID, string sPrefix, out bool bMatch)
        {
            Result res = Result.Success;
            // bMatch stays false unless a column with sColID passes the visibility test below.
            bMatch = false;

            // A null tree state or grid name gives warning result 21 with no match.
            if (tss != null && sGridName != null)
            {
                string sNodeID = tss.ActionNodeId;

                // A node that does not start with sPrefix returns success with no match, so the
                // caller can try another prefix.
                if (sNodeID.StartsWith(sPrefix))
                {
                    GridState grdMain = (GridState)GetControlValueContaining(sGridName);
                    if (grdMain != null)
                    {
                        for (int i = 0; i < grdMain.Columns.Count; i++)
                        {
                            // Only the first column whose ID equals sColID is tested; the loop
                            // stops there whether or not it matched.
                            if (grdMain.Columns[i].ID == sColID) //Found the right column
                            {
                                //Check to see if the col is not visible and the node is for process state OR Check to see if the col is visible and the node is for app type
                                if (!grdMain.Columns[i].Visible && sNodeID.EndsWith(m_ProcessStateNodeSuffix) || grdMain.Columns[i].Visible && !sNodeID.EndsWith(m_ProcessStateNodeSuffix))
                                {
                                    bMatch = true;
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        // A grid that cannot be found gives the same warning result 21 as a null
                        // argument.
                        res = new Result(21, ResultSeverity.Warning, "Node selection failed");
                    }
                }
            }
            else
            {
                res = new Result(21, ResultSeverity.Warning, "Node selection failed");
            }
            return res;
        }                      
    }
}
