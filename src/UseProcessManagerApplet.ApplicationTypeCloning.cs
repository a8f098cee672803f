/*
 * Saves and clones an application type for the process manager applet. OnSaveApplicationType
 * clears or keeps the expiry formula and, when the CDR Billing license is held, checks the entered
 * bill type through ValidateBillType. It then rejects duplicate application type names, copies the
 * responsible account holder choice and closes the modal view with an action name.
 * CloneApplicationType drops expired child types from the application type, clones it inside a
 * transaction and builds access groups for the clone and its child types before committing and
 * refreshing the tree. Both paths work on the component held in CompList under m_AppTypeCompId.
 */
using System;
using System.Collections;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Billing;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using CDRCommonApplet;
using Welririx.CDR;


namespace Welririx.CDR.Use
{
    /// <summary>
    /// Summary description for ProcessManagerApplet.
    /// </summary>

    public partial class UseProcessManagerApplet : CDRProcessManagerAppletBase
    {
        /// <summary>
        /// Returns false only when the bill type lookup fails or finds nothing, or when fee types
        /// block a change of bill type. In every other case it returns true, including when the
        /// bill type component or the application type cannot be obtained. On success it may also
        /// write the found BillTypeKey onto the application type held in CompList.
        /// </summary>
        private bool ValidateBillType(string sBillType)
        {
            Result result = Result.Success;
            bool retVal = true;

            // A fresh bill type component is used only as a query target: Load below fills it from
            // the filter, and its BillTypeKey is then read.
            IBillType crmBillType = (IBillType)ServerApplication.NewComponent("Welririx.Billing.BillType", null, this.CurrentUser);

            if (crmBillType != null)
            {
                DBOperativeCollection dbOperativeBase = new DBOperativeCollection();
                DBOperativeCollection dbNestedOperColl1 = new DBOperativeCollection();

                // The filter requires the bill type code to equal the trimmed text from
                // ebBillType, with no wildcarding.
                dbOperativeBase.Add(new IDOperativeByCommonID("Billing", "BillType.BillType",
                    ComparisonOperator.Equals, sBillType));

                // Bill types whose BillingFamily is 1 are excluded, so entering such a code is
                // reported as an invalid bill type.
                dbOperativeBase.Add(new IDOperativeByCommonID("Billing", "BillType.BillingFamily",
                    ComparisonOperator.NotEqual, 1));

                //Check for valid and not-expired bill types
                dbNestedOperColl1.Add(new IDOperativeByCommonID("Billing", "BillType.ExpireDate",
                     ComparisonOperator.GreaterThan, ServerApplication.GetDateNow()));
                // The two ExpireDate tests are nested as one group with Or and And connectors. A
                // bill type passes if it expires after the current server time or has no expiry
                // date at all.
                dbNestedOperColl1.Add(new IDOperativeByCommonID("Billing", "BillType.ExpireDate",
                     ComparisonOperator.IsNull, System.DBNull.Value));

                dbOperativeBase.Add(new IDOpNestCollection(dbNestedOperColl1, Concatinator.Or, Concatinator.And));

                // Load marks an empty match with IsNoDataFound while IsSuccess stays true, so both
                // flags are checked.
                result = crmBillType.Load(dbOperativeBase);
                if (result.IsSuccess)
                {
                    if (!result.IsNoDataFound)
                    {
                        // The application type being edited or cloned is the one stored in
                        // CompList, not a freshly loaded copy, so the key assignment below changes
                        // the object that is later saved or cloned.
                        IApplicationType crmAppType = (IApplicationType)this.CompList.GetByID(m_AppTypeCompId);
                        if (crmAppType != null)
                        {
                            // A BillTypeKey above 1 is treated as an already assigned bill type
                            // that needs the fee type check. A key of 1 or less is simply
                            // overwritten with the found key.
                            if (crmAppType.BillTypeKey > 1 )
                            {
                                if (crmAppType.BillTypeKey != crmBillType.BillTypeKey)
                                {
                                    // Fee types block a change only outside cloning. For example,
                                    // current key 5, new key 8, three fee types and not cloning
                                    // shows the message and returns false. The same case while
                                    // cloning assigns key 8.
                                    if (crmAppType.FeeTypes.Count > 0 && !IsCloningApplication)
                                    {
                                        OpenMessageBox("Cannot change bill type because Fee types are associated with this application type.");
                                        retVal = false;
                                    }
                                    else
                                    {
                                        crmAppType.BillTypeKey = crmBillType.BillTypeKey;
                                    }
                                }
                            }
                            else
                            {
                                crmAppType.BillTypeKey = crmBillType.BillTypeKey;
                            }
                        }
                    }
                    else
                    {
                        // A code with no matching, unexpired, non-excluded bill type is flagged on
                        // the ebBillType control and the method returns false.
                        retVal = false;
                        result += SetValidationMessage("ebBillType", "Invalid bill type");
                    }
                }
                else
                {
                    retVal = false;
                    result += SetValidationMessage("ebBillType", "Invalid bill type");
                }
            }

            // retVal starts true and is only cleared on the failure branches above.
            return retVal;
        }

        /// <summary>
        /// Returns a Result for the caller, but the user-facing outcome comes from message boxes
        /// and the CloseModalView action names "CloneApplicationType", "UpdateApplicationType" or
        /// "SaveApplicationType". Exceptions are shown in an error box and are not rethrown.
        /// </summary>
        public Result OnSaveApplicationType()
        {
            Result res = Result.Success;
            try
            {
                // A blank expiry formula field means the existing formula on the stored
                // application type is cleared rather than left unchanged.
                if (GetFormulaString("ebExpireDateFormula") == "")
                {
                    IApplicationType existingAppType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
                    if (existingAppType != null)
                        existingAppType.ExpirationDateFormula.Clear();
                }


                // Bill type validation runs only for users holding the CDR Billing server license.
                // Without it, the ebBillType value is ignored.
                if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
                {
                    string strBillType = (string)GetControlValue("ebBillType");
                    strBillType = strBillType.Trim();
                    if (!ValidateBillType(strBillType))
                    {
                        // res is still Result.Success here, so a failed bill type check returns
                        // success without closing the modal view. The messages raised by
                        // ValidateBillType are what the user sees.
                        return res;
                    }
                }
                string strAppType = (string)GetControlValue("ebApplicationType");
                strAppType = strAppType.Trim();

                // A separate component is loaded by the trimmed name only to test whether that
                // name already exists. It is never saved.
                IApplicationType crmAppType  = (IApplicationType)ServerApplication.NewComponent(
                    ApplicationTypeMoniker, null, this.CurrentUser);

                if (crmAppType != null)
                {
                    ApplicationPageMode mode = (ApplicationPageMode)this.GetStateValue("CurrentMode");
                    // The page mode saved in state under CurrentMode selects the update path. Any
                    // other mode is treated as adding a new application type.
                    if (mode == ApplicationPageMode.Update)
                    {
                        IApplicationType appType = (IApplicationType)this.CompList.GetByID(m_AppTypeCompId);
                        if (appType != null)
                        {
                            crmAppType.ApplicationType = strAppType;
                            // A Load that finds no record still passes IsSuccess and is told apart
                            // by comparing res to Result.NoDataFound.
                            res = crmAppType.Load();
                            if (res.IsSuccess)
                            {
                                // A non-null Action state value marks the clone flow. Here any
                                // existing record with the entered name is a duplicate, even one
                                // with the same key, because the clone needs a new name.
                                if (this.GetStateValue("Action") != null)
                                {
                                    if (res != Result.NoDataFound)
                                    {
                                        OpenMessageBox("Application type " + strAppType + " already exists.");
                                        return res;
                                    }
                                    else
                                    {
                                        string sAction = Welririx.Core.Converter.CastToString(GetStateValue("Action"));
                                        // Action is cleared before closing so that a later save on
                                        // this page takes the plain update path.
                                        SaveStateValue("Action", null);

                                        if (sAction.Equals("Clone"))
                                        {
                                            return CloseModalView("CloneApplicationType");
                                        }
                                    }
                                }
                                else if (res != Result.NoDataFound && crmAppType.ApplicationTypeKey != appType.ApplicationTypeKey)
                                {
                                    // In the plain update path, a found record counts as a
                                    // duplicate only when its key differs from the type being
                                    // edited. Keeping the current name is therefore allowed.
                                    OpenMessageBox("Application type " + strAppType + " already exists.");
                                    return res;
                                }
                                else
                                {
                                    // The drop-down text is converted to a CDRRespAccountHolder
                                    // value and written onto the stored application type before
                                    // the view closes with the update action.
                                    appType.RespAccountHolder = EnumerationUtil.GetValue<CDRRespAccountHolder>(
                                       ((string)GetControlValue(RespAccountHolderDDBCtrlId)));

                                    return CloseModalView("UpdateApplicationType");
                                }
                            }
                        }
                    }
                    else
                    {
                        //ADD New Application Type
                        crmAppType.ApplicationType = strAppType;
                        res = crmAppType.Load();
                        // When adding, any existing record with the entered name is a duplicate.
                        // With no match, the responsible account holder is copied and the view
                        // closes with the save action.
                        if (res.IsSuccess && res != Result.NoDataFound)
                        {
                            OpenMessageBox("Application type " + strAppType + " already exists.");
                            return res;
                        }

                        ((IApplicationType)CompList.GetByID(m_AppTypeCompId)).RespAccountHolder = EnumerationUtil.GetValue<CDRRespAccountHolder>(
                                        ((string)GetControlValue(RespAccountHolderDDBCtrlId)));

                        res = CloseModalView("SaveApplicationType");
                    }

                }
            }
            catch (Exception ex)
            {
                // The exception is shown to the user, and res is returned as it stood when the
                // exception was raised.
                this.OpenErrorBox(ex);
            }
            return res;
        }


        /// <summary>
        /// Runs in a fixed order: it checks the tree selection, removes expired child types from
        /// the stored application type, builds the cloning rules, opens a transaction named
        /// "Clone", clones, and creates access groups. It then commits, or rolls back if the clone
        /// or any access group step fails. Errors are returned as fatal Results rather than shown
        /// in a message box.
        /// </summary>
        public Result CloneApplicationType()
        {
            Result res = Result.Success;
            try
            {
                //Get the Application Type Cloned From
                TreeSelectionState selState = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                // Without a tree selection state nothing is cloned, and a fatal NOTFOUNDTreeState
                // result is returned.
                if (selState != null)
                {
                    string selNodeKey = selState.ActionNodeId;
                    IApplicationType clnSourceAppType = null;

                    Welririx.Core.Business.IComponent clnAppType = ServerApplication.NewComponent(
                        ApplicationTypeMoniker, null, this.CurrentUser);

                    if (clnAppType != null)
                    {
                        // The rule starts at "this" and is passed by ref to
                        // CreateChildrenCloningRules, which may replace it, before it reaches
                        // CloneApplicationType.
                        CloningRule rule = new CloningRule("this");

                        string strAction = "Clone";
                        // Expired children are removed from this stored application type itself.
                        // That is what keeps them out of the clone, and it happens before any
                        // transaction is opened.
                        IApplicationType destAppType = (IApplicationType)this.CompList.GetByID(m_AppTypeCompId);
                        if (destAppType != null)
                        {
                            //Fee type
                            IFeeTypeCollection clnFeeTypeColl = ServerApplication.NewComponent("Welririx.CDR.Use.FeeTypeCollection", null, this.CurrentUser) as IFeeTypeCollection;
                            if (clnFeeTypeColl != null)
                            {
                                // The loop walks this copy while removing from
                                // destAppType.FeeTypes, so the collection being enumerated is
                                // never modified during the loop.
                                res += clnFeeTypeColl.CopyFrom(destAppType.FeeTypes);

                                if (res.IsSuccess)
                                {
                                    // if the fee type has expired and not been updated, we don't want to copy
                                    foreach (IFeeType feeType in clnFeeTypeColl)
                                    {
                                        if ( feeType.ExpireDate < ServerApplication.GetDateToday())
                                        {
                                            // A Year of 1 is the DateTime.MinValue default, read
                                            // here as no expiry date. Such an item is earlier than
                                            // today but is kept. An item dated yesterday is
                                            // removed.
                                            if (feeType.ExpireDate.Year > 1)
                                            {
                                                destAppType.FeeTypes.RemoveByKey(feeType.FeeTypeKey);
                                            }
                                        }
                                    }

                                }
                            }
                            
                            // Inspection Types
                            IInspectionTypeCollection clnInspTypeColl = ServerApplication.NewComponent("Welririx.CDR.Use.InspectionTypeCollection",
                                null, this.CurrentUser) as IInspectionTypeCollection;
                            if (clnInspTypeColl != null)
                            {
                                // Inspection, review, condition and application detail types
                                // follow the same pattern as fee types: copy, then remove from the
                                // stored type each item with a real expiry date before today.
                                res += clnInspTypeColl.CopyFrom(destAppType.InspectionTypes);

                                if (res.IsSuccess)
                                {
                                    foreach (IInspectionType inspType in clnInspTypeColl)
                                    {
                                        if ( inspType.ExpireDate < ServerApplication.GetDateToday())
                                        {
                                            if (inspType.ExpireDate.Year > 1)
                                            {
                                                destAppType.InspectionTypes.RemoveByKey(inspType.InspectionTypeKey);
                                            }
                                        }
                                    }
                                }
                            }

                            // Review Types
                            IReviewTypeCollection clnRevTypeColl = ServerApplication.NewComponent("Welririx.CDR.Use.ReviewTypeCollection",
                                null, this.CurrentUser) as IReviewTypeCollection;
                            if (clnRevTypeColl != null)
                            {
                                res += clnRevTypeColl.CopyFrom(destAppType.ReviewTypes);

                                if (res.IsSuccess)
                                {
                                    foreach (IReviewType revType in clnRevTypeColl)
                                    {
                                        if ( revType.ExpireDate < ServerApplication.GetDateToday())
                                        {
                                            if (revType.ExpireDate.Year > 1)
                                            {
                                                destAppType.ReviewTypes.RemoveByKey(revType.ReviewTypeKey);
                                            }
                                        }
                                    }
                                }
                            }

                            // Condition Types
                            IConditionTypeCollection clnCondTypeColl = ServerApplication.NewComponent(
                                       "Welririx.CDR.Use.ConditionTypeCollection", null, this.CurrentUser) as IConditionTypeCollection;
                            if (clnCondTypeColl != null)
                            {
                                res += clnCondTypeColl.CopyFrom(destAppType.ConditionTypes);

                                if (res.IsSuccess)
                                {
                                    foreach (IConditionType condType in clnCondTypeColl)
                                    {
                                        if ( condType.ExpireDate < ServerApplication.GetDateToday())
                                        {
                                            if (condType.ExpireDate.Year > 1)
                                            {
                                                destAppType.ConditionTypes.RemoveByKey(condType.ConditionTypeKey);
                                            }
                                        }
                                    }
                                }
                            }

                            // Application Detail Types
                            IApplicationDetailTypeCollection clnApplDtlTypeColl = ServerApplication.NewComponent(
                                       ApplDetailTypeCollectionMoniker, null, this.CurrentUser) as IApplicationDetailTypeCollection;
                            if (clnApplDtlTypeColl != null)
                            {
                                res += clnApplDtlTypeColl.CopyFrom(destAppType.ApplicationDetailTypes);

                                if (res.IsSuccess)
                                {
                                    foreach (IApplicationDetailType dType in clnApplDtlTypeColl)
                                    {
                                        if ( dType.ExpireDate < ServerApplication.GetDateToday())
                                        {
                                            if (dType.ExpireDate.Year > 1)
                                            {
                                                destAppType.ApplicationDetailTypes.RemoveByKey(dType.ApplicationDetailTypeKey);
                                            }
                                        }
                                    }
                                }
                            }

                            // Process states get a second collection because removing an expired
                            // state can leave other states pointing at it through
                            // DefaultNextState.
                            IApplicationProcessStateCollection clnAppProcStateColl = ServerApplication.NewComponent("Welririx.CDR.Use.ApplicationProcessStateCollection",
                                    null, this.CurrentUser) as IApplicationProcessStateCollection;
                            //Make sure previous process states that are to be ignored
                            // are not part of context anymore
                            IApplicationProcessStateCollection expiredprocessStateColl
                                  = ServerApplication.NewComponent("Welririx.CDR.Use.ApplicationProcessStateCollection", null, this.CurrentUser)
                                                            as IApplicationProcessStateCollection;

                            // Process state cleanup is skipped entirely if either collection
                            // component cannot be created.
                            if (clnAppProcStateColl != null && expiredprocessStateColl != null)
                            {
                                res += clnAppProcStateColl.CopyFrom(destAppType.ApplicationProcessStates);

                                if (res.IsSuccess)
                                {
                                    foreach (IApplicationProcessState appProcState in clnAppProcStateColl)
                                    {
                                        if ( appProcState.ExpireDate < ServerApplication.GetDateToday())
                                        {
                                            if (appProcState.ExpireDate.Year > 1)
                                            {
                                                // The expired state is kept in
                                                // expiredprocessStateColl so that its
                                                // DefaultNextState stays available for relinking
                                                // after it leaves the stored application type.
                                                expiredprocessStateColl.Add(appProcState);
                                                destAppType.ApplicationProcessStates.RemoveByKey(appProcState.ProcessStateKey);
                                            }
                                        }
                                    }
                                    foreach (IApplicationProcessState appProstate in expiredprocessStateColl)
                                    {
                                        foreach (IApplicationProcessState appClnState in destAppType.ApplicationProcessStates)
                                        {
                                            // Any remaining state whose default next state was
                                            // removed is pointed at the removed state's own next
                                            // state. For example, A to B (expired) to C becomes A
                                            // to C. Each expired state is relinked once, in
                                            // collection order.
                                            if (appClnState.DefaultNextState.ProcessStateKey == appProstate.ProcessStateKey)
                                            {
                                                appClnState.DefaultNextState = appProstate.DefaultNextState;
                                            }
                                        }
                                    }
                                }
                            }

                            // Cloning rules for the child collections are built only after the
                            // expired items are gone. If this step fails, no transaction is
                            // opened.
                            res += CreateChildrenCloningRules(destAppType, ref rule);

                            if (res.IsSuccess)
                            {
                                // The same action name is used to begin, commit and roll back, so
                                // all three calls refer to one transaction.
                                res += destAppType.BeginTransaction(strAction);
                                if (res.IsSuccess)
                                {
                                    // clnAppType is passed by ref and, on success, holds the new
                                    // application type produced from destAppType under the rule.
                                    res += destAppType.CloneApplicationType(rule, ref clnAppType);
                                    if (res.IsSuccess && clnAppType != null)
                                    {
                                        // Despite its name, clnSourceAppType is the newly created
                                        // clone. All access groups below are built for it.
                                        clnSourceAppType = (IApplicationType) clnAppType;

                                        //Create Parent-Child Access Group
                                        res += AddTypeAccessGroup(m_ApplTypeParentAccessGroupKey, m_ApplTypeSourceAccessGroupKey,
                                            clnSourceAppType.ApplicationType);
                                        //Next manage the child access groups
                                        if (res.IsSuccess)
                                        {
                                            // Each child access group step runs only if every
                                            // earlier step succeeded and only when the clone has
                                            // items of that kind. The order is detail, inspection,
                                            // review, then fee types.
                                            if (clnSourceAppType.ApplicationDetailTypes.Count > 0)
                                            {
                                                res += ManageApplicationDetailTypeAccessGroup(clnSourceAppType);
                                            }
                                        }

                                        if (res.IsSuccess)
                                        {
                                            if (clnSourceAppType.InspectionTypes.Count > 0)
                                            {
                                                res += ManageInspectionAccessGroup(clnSourceAppType);
                                            }
                                        }

                                        if (res.IsSuccess)
                                        {
                                            if (clnSourceAppType.ReviewTypes.Count > 0)
                                            {
                                                res += ManageReviewAccessGroup(clnSourceAppType);
                                            }
                                        }

                                        if (res.IsSuccess)
                                        {
                                            if (clnSourceAppType.FeeTypes.Count > 0)
                                            {
                                                res += ManageFeeTypeAccessGroup(clnSourceAppType);
                                            }
                                        }

                                        if (res.IsSuccess)
                                        {
                                            // The tree refresh below runs after the commit call
                                            // and does not depend on the commit's result.
                                            res += destAppType.CommitTransaction(strAction);

                                            //After all, Update tree node with New Appl Type Node

                                            #region use category
                                            int newcategorykey = clnSourceAppType.ApplicationTypeCategory.ApplicationTypeCategoryKey ;
                                            // Without a CategoryKey in state the tree is not
                                            // refreshed. With one, the refresh target depends on
                                            // the clone's category.
                                            if (GetStateValue("CategoryKey") != null)
                                            {
                                                int oldcategorykey = (int)GetStateValue("CategoryKey");
                                                // A new category key of 1, or one differing from the
                                                // saved key, repopulates the whole application types
                                                // node. Otherwise only that category node is
                                                // repopulated, so key 7 refreshes node "7@AT".
                                                if(newcategorykey == 1 || newcategorykey != oldcategorykey )
                                                {
                                                    
                                                    res += PopulateApplicationTypesChildNodes(m_APPLICATIONTYPES_ID);
                                                }

                                                else
                                                    res += PopulateApplicationTypesChildNodes(newcategorykey.ToString() + "@AT");
                                            }
                                            #endregion use category
                                        }
                                        else
                                        {
                                            // A failure in the parent access group or any child
                                            // access group rolls back the whole clone.
                                            res += destAppType.RollBackTransaction(strAction);
                                        }

                                    }
                                    else
                                    {
                                        // Reached when cloning fails or returns no component. Any
                                        // child types removed for expiry earlier are not restored
                                        // by this rollback.
                                        res += destAppType.RollBackTransaction(strAction);
                                    }

                                }
                            }
                        }
                    }
                }
                else
                {
                    // The message names CloneApplicationType so the fatal result can be traced to
                    // this method.
                    res += new Result(CDRProcessManagerAppletBase.AppletResultCodes.NOTFOUNDTreeState,
                        ResultSeverity.Fatal, "Failed to get Tree State in CloneApplicationType()");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are wrapped into a fatal FAILEDApplicationTypeCloning result carrying
                // the exception, and any transaction opened above is left as it was.
                res += new Result(CDRProcessManagerAppletBase.AppletResultCodes.FAILEDApplicationTypeCloning,
                    ResultSeverity.Fatal, "Failed to Clone Application Type in CloneApplicationType()", ex);
            }

            return res;
        }


        /// <summary>
        /// Creates an access group for each fee type of the clone and stops at the first failure.
        /// Later fee types are then skipped, and the combined result is returned.
        /// </summary>
        private Result ManageFeeTypeAccessGroup(IApplicationType objCloneAppType)
        {
            Result res = Result.Success;
            IFeeType fType = null;
            foreach (IFeeType feeType in objCloneAppType.FeeTypes)
            {
                if (!res.IsSuccess)
                    break;

                // A foreach iteration variable cannot be passed by ref in C#, so each item is
                // copied into fType before CreateFeeTypeAccessGroup is called.
                fType = feeType;
                res += CreateFeeTypeAccessGroup(ref fType);

            }
            return res;
        }


        /// <summary>
        /// Unlike the other helpers, this raises an event on the application detail applet for each
        /// detail type and then saves the type with Update. It stops once any step fails.
        /// </summary>
        private Result ManageApplicationDetailTypeAccessGroup(IApplicationType objCloneAppType)
        {
            Result res = Result.Success;
            IApplicationDetailType aType = null;
            VisualContext VC = null;
            Hashtable ht = new Hashtable();

            if (VC == null)
            {
                // The context reuses the current source, page and data with an empty Hashtable and
                // targets ApplicationDetailAppletMoniker. One context serves every detail type in
                // the loop.
                VC = new VisualContext(VContext.SourceID, VContext.Page, ht, null,
                                ApplicationDetailAppletMoniker, VContext.Data, null);
            }

            foreach (IApplicationDetailType appType in objCloneAppType.ApplicationDetailTypes)
            {
                if (!res.IsSuccess)
                    break;

                aType = appType;

                // The detail type is passed as the only event argument, so the handler can change
                // it before the Update call below saves it.
                res += VisualApplet.CallEventProc(VC, "CreateApplicationDetailTypeAccessGroup", null, new object[] { aType });
                

                if(res.IsSuccess)
                {
                    res += aType.Update();
                }

            }
            return res;
        }


        /// <summary>
        /// Creates an access group for each review type and then, for each of its review detail
        /// types, raises an event on the review detail applet and saves the detail. The first
        /// failure ends both loops.
        /// </summary>
        private Result ManageReviewAccessGroup(IApplicationType objCloneAppType)
        {
            Result res = Result.Success;
            IReviewType rType = null;
            IReviewDetailType rDType = null;
            VisualContext VC = null;
            Hashtable ht = new Hashtable();

            foreach (IReviewType revType in objCloneAppType.ReviewTypes)
            {
                if (!res.IsSuccess)
                    break;

                rType = revType;
                res += CreateReviewTypeAccessGroup(ref rType);

                if (res.IsSuccess)
                {
                    if (rType.ReviewDetailTypes.Count > 0)
                    {
                        // The review detail context is built only on the first review type that
                        // has details, and is then reused for all later ones.
                        if (VC == null)
                        {
                            VC = new VisualContext(VContext.SourceID, VContext.Page, ht, null,
                                            ReviewDetailAppletMoniker, VContext.Data, null);
                        }

                        foreach (IReviewDetailType revDType in rType.ReviewDetailTypes)
                        {
                            if (!res.IsSuccess)
                                break;

                            rDType = revDType;

                            // Update runs only after the event succeeds, so a failed access group
                            // creation leaves that detail type unsaved.
                            res += VisualApplet.CallEventProc(VC, "CreateReviewDetailTypeAccessGroup", null, new object[] { rDType });

                            if (res.IsSuccess)
                            {
                                res += rDType.Update();
                            }
                        }
                    }
                }
            }
            return res;
        }



        /// <summary>
        /// Mirrors ManageReviewAccessGroup for inspection types and their inspection detail types,
        /// using the inspection detail applet for the per-detail event.
        /// </summary>
        private Result ManageInspectionAccessGroup(IApplicationType objCloneAppType)
        {
            Result res = Result.Success;
            IInspectionType insType = null;
            IInspectionDetailType insDType = null;
            VisualContext VC = null;
            Hashtable ht = new Hashtable();

            foreach (IInspectionType inspType in objCloneAppType.InspectionTypes)
            {
                if (!res.IsSuccess)
                    break;

                insType = inspType;
                res += CreateInspectionTypeAccessGroup(ref insType);

                if (res.IsSuccess)
                {
                    if (insType.InspectionDetailTypes.Count > 0)
                    {
                        // Built lazily, so no inspection detail context is created when no
                        // inspection type of the clone has details.
                        if (VC == null)
                        {
                            VC = new VisualContext(VContext.SourceID, VContext.Page, ht, null,
                                            InspectionDetailAppletMoniker, VContext.Data, null);
                        }

                        foreach (IInspectionDetailType dType in insType.InspectionDetailTypes)
                        {
                            if (!res.IsSuccess)
                                break;

                            insDType = dType;

                            res += VisualApplet.CallEventProc(VC, "CreateInspectionDetailTypeAccessGroup", null, new object[] { insDType });

                            if (res.IsSuccess)
                            {
                                // Each inspection detail type is saved right after its access
                                // group event succeeds. A failure stops the remaining details and
                                // inspection types.
                                res += insDType.Update();
                            }
                        }
                    }
                }
            }
            return res;
        }
    }
}
