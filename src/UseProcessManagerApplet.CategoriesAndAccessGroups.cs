/*
 * Deletes, adds and updates application types and application type categories shown in the process
 * manager tree, and keeps the access groups that mirror them in line. Tree node ids end in "@AT",
 * and the numeric prefix is parsed as the record key. The root node id m_APPLICATIONTYPES_ID
 * stands for category key 1. Deletions save the key in state "Key", ask for Yes/No confirmation,
 * and delete inside a transaction in the confirm handler. Category add and edit prepare the
 * component under m_CatTypeCompId, set "CurrentPage"/"CurrentMode" state and open a modal, which
 * OnSaveCategory validates and closes. Access-group helpers locate groups by "CDR/Use/Application
 * Types/..." paths and add, rename or delete them.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

using CDRCommonApplet;

namespace Welririx.CDR.Use
{
    public partial class UseProcessManagerApplet : CDRProcessManagerAppletBase
    {
        #region Delete Category Type

        /// <summary>
        /// Deletes the application type whose key is in state "Key", using the component cached
        /// under m_AppTypeCompId. It returns early with success if that component is missing.
        /// </summary>
        private Result DeleteApplicationType()
        {
            Result result = Result.Success;

            try
            {
                IApplicationType appType = (IApplicationType)this.CompList.GetByID(m_AppTypeCompId);

                if (appType != null)
                {
                    // The component is cleared before loading so that no values from an earlier
                    // use carry into LoadByKey.
                    appType.Clear();

                    if (this.GetStateValue("Key").Equals(null) == false)
                    {
                        appType.ApplicationTypeKey = Welririx.Core.Converter.CastToInt(this.GetStateValue("Key"));

                        result = appType.LoadByKey();

                        // A successful load can still report NoDataFound, so both tests are needed
                        // before anything is deleted. Any other outcome shows the "couldn't find"
                        // message.
                        if (result.IsSuccess && result != Result.NoDataFound)
                        {
                            // The parent key is read before Delete and Clear, because it chooses
                            // which tree node to refresh afterwards.
                            int parentCategoryKey = appType.ApplicationTypeCategory.ApplicationTypeCategoryKey;

                            if (result.IsSuccess)
                            {
                                // The name is read before the record is deleted, because it is
                                // needed afterwards to build the access-group path.
                                string appTypeName = appType.ApplicationType;

                                // Begin, commit and rollback all receive the same
                                // DeleteApplicationTypeHandler, so they act on one transaction.
                                appType.BeginTransaction( DeleteApplicationTypeHandler );

                                result = appType.Delete();

                                if (result.IsSuccess)
                                {
                                    string path = "CDR/Use/Application Types/" + appTypeName;
                                    // The access group is located by the path "CDR/Use/Application
                                    // Types/<name>". GetGroupId reports failure through the ref
                                    // result, which also gates the commit below.
                                    int groupID = this.CurrentUser.GetGroupId(path, ref result);

                                    if (result.IsSuccess)
                                    {
                                        IAccessGroup accessGroup = (IAccessGroup)this.NewComponent("Welririx.Core.AccessControl.AccessGroup");

                                        result = accessGroup.DeleteAccessGrp(groupID);
                                    }
                                    // The commit happens only when both the record delete and the
                                    // access-group delete succeeded. Otherwise the record delete
                                    // is rolled back too.
                                    if (result.IsSuccess)
                                    {
                                        appType.CommitTransaction( DeleteApplicationTypeHandler );

                                        appType.Clear();

                                        // Key 1 is the root category, so its children are reloaded
                                        // under the root node id. Any other parent is addressed as
                                        // "<key>@AT", for example parent 7 becomes "7@AT".
                                        if (parentCategoryKey == 1)
                                            result = PopulateApplicationTypesChildNodes(m_APPLICATIONTYPES_ID);
                                        else
                                            result = PopulateApplicationTypesChildNodes(parentCategoryKey.ToString() + "@AT");
                                    }
                                    else
                                    {
                                        appType.RollBackTransaction( DeleteApplicationTypeHandler );

                                        OpenMessageBox("Failed to delete the selected application type.");
                                    }
                                }
                                else
                                {
                                    appType.RollBackTransaction( DeleteApplicationTypeHandler );

                                    OpenMessageBox("Failed to delete the selected application type.");
                                }
                            }
                        }
                        else
                        {
                            OpenMessageBox("Couldn't find the selected application type in the system.");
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
        /// Callback for the Yes/No box. Deletion runs only when the first argument converts to the
        /// string "Yes". An empty argument array or any other answer returns success without doing
        /// anything.
        /// </summary>
        public Result OnConfirmDeleteApplicationType(params object[] obj)
        {
            Result result = Result.Success;

            //check the messageBox return value
            if (obj.Length > 0)
                if (Converter.CastToString(obj[0]).Equals("Yes"))
                    result += DeleteApplicationType();

            return result;
        }

        #endregion

        #region Delete Category

        /// <summary>
        /// Starts category deletion from the tree's action node. It returns quietly when nothing is
        /// selected, and it refuses categories that still have children. Otherwise it stores the
        /// key and opens a confirmation box bound to OnConfirmDeleteCategory.
        /// </summary>
        public Result OnDeleteCategory()
        {
            Result result = Result.Success;

            try
            {
                TreeSelectionState treeSel = this.GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;

                // No nodes selected, return.
                if (treeSel == null)
                    return result;

                // The key of selected node.
                string sKey = treeSel.ActionNodeId;
                // Takes the text before the last "@AT", so "12@AT" gives 12. An id without "@AT"
                // makes LastIndexOf return -1, Substring then throws, and the catch shows the
                // error box.
                int selectedKey = int.Parse(sKey.Substring(0, sKey.LastIndexOf("@AT")));

                // The key must be stored before the box opens, because DeleteCatogary reads it
                // back from state "Key" after the user answers.
                this.SaveStateValue("Key", selectedKey);

                if (CategoryHasChildNodes(selectedKey))
                {
                    OpenMessageBox("Remove child nodes before deleting this category.");
                    return result;
                }

                string body = NullDefault.StringDefault;

                // The confirmation text comes from the local string "DeleteCategory". The box
                // opens only if that text loaded successfully.
                result += LoadLocalString(ref body, "DeleteCategory");

                if (result.IsSuccess)
                {
                    result += OpenMessageBox(body, CmdShowMessageBox.MessageBoxType.YesNo,
                        new EventDelegate(this.OnConfirmDeleteCategory), new CmdShowMessageBox.MessageBoxButton[] {
					    CmdShowMessageBox.MessageBoxButton.Yes | CmdShowMessageBox.MessageBoxButton.No });
                }
            }
                
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return result;
        }

        /// <summary>
        /// Deletes the category whose key is in state "Key", using the component under
        /// m_CatTypeCompId, with the same load, transaction and refresh pattern as
        /// DeleteApplicationType. No access group is removed here.
        /// </summary>
        private Result DeleteCatogary()
        {
            Result result = Result.Success;

            try
            {
                IApplicationTypeCategory appTypeCat = (IApplicationTypeCategory)this.CompList.GetByID(m_CatTypeCompId);

                if ((appTypeCat != null) && this.GetStateValue("Key").Equals(null) == false)
                {
                    appTypeCat.ApplicationTypeCategoryKey =
                        Welririx.Core.Converter.CastToInt(this.GetStateValue("Key"));

                    result = appTypeCat.Load();

                    // The load must both succeed and return data. Otherwise the "couldn't find"
                    // message is shown and nothing is deleted.
                    if (result.IsSuccess && result != Result.NoDataFound)
                    {
                        // The parent key is captured before Clear so that the right tree node can
                        // be refreshed after the commit.
                        int parentCatKey = appTypeCat.ParentCategory.ApplicationTypeCategoryKey;

                        appTypeCat.BeginTransaction();

                        result = appTypeCat.Delete();

                        if (result.IsSuccess)
                        {
                            appTypeCat.CommitTransaction();

                            appTypeCat.Clear();

                            // A parent of 1 refreshes the root node. Other parents refresh
                            // "<key>@AT".
                            if (parentCatKey == 1)
                                result = PopulateApplicationTypesChildNodes(m_APPLICATIONTYPES_ID);
                            else
                                result = PopulateApplicationTypesChildNodes(parentCatKey.ToString() + "@AT");
                        }
                        else
                        {
                            appTypeCat.RollBackTransaction();

                            this.OpenMessageBox("Failed to delete the selected application type.");
                        }
                    }
                    else
                    {
                        this.OpenMessageBox("Couldn't find the selected application type category in the system.");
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
        /// Confirm handler for category deletion. It acts only on a first argument equal to "Yes".
        /// </summary>
        public Result OnConfirmDeleteCategory(params object[] obj)
        {
            Result result = Result.Success;

            //check the messageBox return value
            if (obj.Length > 0)
                if (Converter.CastToString(obj[0]).Equals("Yes"))
                    result += DeleteCatogary();

            return result;
        }

        #endregion Delete Category

        #region Update Category

        /// <summary>
        /// Writes the edited category held under m_CatTypeCompId inside a transaction, then reloads
        /// the children of its parent node. If the component is missing, nothing is written, but
        /// "CurrentPage" is still set.
        /// </summary>
        public Result UpdateCategory()
        {
            Result result = Result.Success;

            try
            {
                IApplicationTypeCategory appTypeCategory =
                    (IApplicationTypeCategory)this.CompList.GetByID(m_CatTypeCompId);

                if (appTypeCategory != null)
                {
                    appTypeCategory.BeginTransaction();

                    // The inner catch rolls back the transaction opened just above before showing
                    // the error. The outer catch covers failures that happen before the
                    // transaction exists.
                    try
                    {
                        result = appTypeCategory.Update();

                        if (result.IsSuccess)
                        {
                            appTypeCategory.CommitTransaction();

                            // The parent id is built only after the commit. Key 1 maps to the root
                            // node, so a parent of 3 refreshes "3@AT".
                            int parentCategoryKey = appTypeCategory.ParentCategory.ApplicationTypeCategoryKey;
                            string parentID = parentCategoryKey.ToString() + "@AT";

                            if (parentCategoryKey == 1)
                                result = PopulateApplicationTypesChildNodes(m_APPLICATIONTYPES_ID);
                            else
                                result = PopulateApplicationTypesChildNodes(parentID);
                        }
                        else
                        {
                            appTypeCategory.RollBackTransaction();

                            this.OpenMessageBox("Failed to update the application type category.");
                        }
                    }
                    catch (Exception e)
                    {
                        appTypeCategory.RollBackTransaction();

                        this.OpenErrorBox(e);
                    }
                }

                this.SaveStateValue("CurrentPage", "ApplicationTypeCat.aspx");
            }
            catch (Exception e)
            {
                this.OpenErrorBox(e);
            }

            return result;
        }

        /// <summary>
        /// Prepares the edit dialog for the category selected in the tree. It reuses the cached
        /// component or creates and registers one, so that OnSaveCategory and UpdateCategory later
        /// find it under m_CatTypeCompId.
        /// </summary>
        public Result OnUpdateCategory()
        {
            Result result = Result.Success;

            try
            {
                TreeSelectionState currTreeSel = this.GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;

                if (currTreeSel == null)
                    return result;

                IApplicationTypeCategory appTypeCat = (IApplicationTypeCategory)this.CompList.GetByID(m_CatTypeCompId);

                if (appTypeCat != null)
                {
                    appTypeCat.Clear();
                }
                else
                {
                    appTypeCat = (IApplicationTypeCategory)
                        ServerApplication.NewComponent("Welririx.CDR.Use.ApplicationTypeCategory", null, this.CurrentUser);

                    this.CompList.Add(appTypeCat, m_CatTypeCompId);
                }

                string sKey = currTreeSel.ActionNodeId;
                // Same "<key>@AT" parsing as OnDeleteCategory. An id without the suffix throws and
                // ends in the error box.
                int selectedKey = int.Parse(sKey.Substring(0, sKey.LastIndexOf("@AT")));

                if (appTypeCat != null)
                {
                    appTypeCat.ApplicationTypeCategoryKey = selectedKey;

                    result = appTypeCat.LoadByKey();

                    if (result.IsSuccess && result != Result.NoDataFound)
                    {
                        // Update mode is what later makes OnSaveCategory close the modal with
                        // "UpdateCategory" rather than "SaveCategory".
                        this.SaveStateValue("CurrentPage", ApplicationCurrentPage.Category);
                        this.SaveStateValue("CurrentMode", ApplicationPageMode.Update);

                        result = OpenModalWindow(this.PagePath + "/UseApplicationTypeCat.aspx", 450, 236, "Application Type Category");
                    }
                    else
                    {
                        this.OpenMessageBox("Failed to open the selected application type category.");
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
        /// Adds the category held under m_CatTypeCompId as a child of the selected tree node. The
        /// root node maps to parent key 1, and "5@AT" maps to parent key 5.
        /// </summary>
        public Result SaveCategory()
        {
            Result result = Result.Success;

            try
            {
                TreeSelectionState currTreeSel = this.GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;

                if (currTreeSel == null)
                    return result;

                string sKey = currTreeSel.ActionNodeId;
                int selectedKey;

                if (sKey == m_APPLICATIONTYPES_ID)
                    selectedKey = 1;
                else
                    selectedKey = int.Parse(sKey.Substring(0, sKey.LastIndexOf("@AT")));

                IApplicationTypeCategory appTypeCat =
                    (IApplicationTypeCategory)this.CompList.GetByID(m_CatTypeCompId);

                if (appTypeCat != null)
                {
                    // The parent key must be set before Add, because it decides where the new
                    // category is placed.
                    appTypeCat.ParentCategory.ApplicationTypeCategoryKey = selectedKey;

                    appTypeCat.BeginTransaction();

                    result = appTypeCat.Add();

                    if (result.IsSuccess)
                    {
                        appTypeCat.CommitTransaction();

                        // Unlike updates and deletes, this refresh uses the selected node itself,
                        // because that node is the new category's parent.
                        result = PopulateChildNodes(sKey);
                    }
                    else
                    {
                        appTypeCat.RollBackTransaction();

                        this.OpenMessageBox("Failed to add a new application type category.");
                    }
                }

                this.SaveStateValue("CurrentPage", "ApplicationTypeCat.aspx");
            }
            catch (Exception e)
            {
                this.OpenErrorBox(e);
            }

            return result;
        }

        /// <summary>
        /// Validates the category name from the modal before closing it. A name that already
        /// belongs to another category is rejected, and the name is trimmed, so "  Permits " is
        /// checked as "Permits".
        /// </summary>
        public Result OnSaveCategory()
        {
            Result result = Result.Success;

            try
            {
                // A fresh component is used for the name lookup so the cached component being
                // edited is left untouched.
                IApplicationTypeCategory appTypeCat = (IApplicationTypeCategory)
                    ServerApplication.NewComponent("Welririx.CDR.Use.ApplicationTypeCategory", null, this.CurrentUser);

                string categoryName = (string)this.GetControlValue("ebCatName");
                categoryName = categoryName.Trim();

                if (appTypeCat != null)
                {
                    appTypeCat.CategoryName = categoryName;
                    // Load here runs with only CategoryName set. When it succeeds with data, the
                    // record it found is compared by key against the cached component to detect a
                    // duplicate.
                    result = appTypeCat.Load();

                    // The category being renamed may keep its own name.
                    if (result.IsSuccess && result != Result.NoDataFound &&
                        appTypeCat.ApplicationTypeCategoryKey != ((IApplicationTypeCategory)this.CompList.GetByID(m_CatTypeCompId)).ApplicationTypeCategoryKey)
                    {
                        this.OpenMessageBox("Category " + categoryName + " already exists.");
                        return result;
                    }
                }

                // The mode stored by OnAddCategory or OnUpdateCategory chooses the command name
                // passed to CloseModalView.
                ApplicationPageMode currentMode = (ApplicationPageMode)this.GetStateValue("CurrentMode");

                if (currentMode == ApplicationPageMode.Update)
                {
                    return CloseModalView("UpdateCategory");
                }

                result = CloseModalView("SaveCategory");
            }
            catch (Exception e)
            {
                this.OpenErrorBox(e);
            }

            return result;
        }

        /// <summary>
        /// Prepares the add dialog. It clears or creates the category component under
        /// m_CatTypeCompId and sets the state that the modal and OnSaveCategory rely on.
        /// </summary>
        public Result OnAddCategory()
        {
            Result result = Result.Success;

            try
            {
                IApplicationTypeCategory appTypeCategory =
                    (IApplicationTypeCategory)this.CompList.GetByID(m_CatTypeCompId);

                if (appTypeCategory != null)
                {
                    // now clear the component of any data or state that might randomly
                    // be lying around in it. Later this could be altered with setter calls
                    // to initialize the component if need be.
                    appTypeCategory.Clear();
                }
                else
                {
                    // never create the component until we need it, this way we
                    // save lots of overhead in the applet's memory consumption.
                    appTypeCategory = (IApplicationTypeCategory)
                        ServerApplication.NewComponent("Welririx.CDR.Use.ApplicationTypeCategory", null, this.CurrentUser);

                    // if everything passed then we can add this component to our
                    // component list.
                    if (appTypeCategory != null)
                        this.CompList.Add(appTypeCategory, m_CatTypeCompId);
                }

                // Add mode makes OnSaveCategory close the modal with "SaveCategory".
                this.SaveStateValue("CurrentPage", ApplicationCurrentPage.Category);
                this.SaveStateValue("CurrentMode", ApplicationPageMode.Add);

                result = OpenModalWindow(this.PagePath + "/UseApplicationTypeCat.aspx", 450, 236, "Application Type Category");
            }
            catch (Exception e)
            {
                this.OpenErrorBox(e);
            }

            return result;
        }
        #endregion Update Category

        #region Application Type

        /// <summary>
        /// Creates the application type held under m_AppTypeCompId in the selected category (the
        /// root maps to key 1). Status codes, constraints, the record and its access group are all
        /// added in one named transaction, and the tree is refreshed on success.
        /// </summary>
        public Result SaveApplicationType()
        {
            Result result = Result.Success;

            try
            {
                TreeSelectionState currTreeSel = this.GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;

                if (currTreeSel == null)
                    return result;

                string sKey = currTreeSel.ActionNodeId;
                int selectedKey;

                if (sKey == m_APPLICATIONTYPES_ID)
                    selectedKey = 1;
                else
                    selectedKey = int.Parse(sKey.Substring(0, sKey.LastIndexOf("@AT")));

                IApplicationType appType =
                    (IApplicationType)this.CompList.GetByID(m_AppTypeCompId);

                if (appType != null)
                {
                    appType.ApplicationTypeCategory.ApplicationTypeCategoryKey = selectedKey;
                    // DateTime(1, 1, 1) is the default DateTime value. An effective date still
                    // equal to it is treated as unset and replaced with today's server date.
                    DateTime dt = new DateTime(1, 1, 1);

                    if (appType.EffectiveDate.CompareTo(dt) == 0)
                    {
                        appType.EffectiveDate = ServerApplication.GetDateToday();
                    }

                    appType.BeginTransaction("SaveApplicationType");
                    // Collections are processed recursively, so child collections are saved along
                    // with the record by Add.
                    appType.ProcessCollectionsRecursively = true;

                    // Any fee types on the component are dropped, so a new application type is
                    // created without fee types.
                    if (appType.FeeTypes.Count > 0)
                    {
                        appType.FeeTypes.Clear();
                    }
                    // Add Status Codes to the Collection
                    result = appType.AddStatusCodes();

                    // Add Constraints to the Collection
                    if (result.IsSuccess)
                    {
                        result = appType.AddConstraints();
                    }

                    if (result.IsSuccess)
                    {
                        result = appType.Add();
                    }

                    if (result.IsSuccess)
                    {
                        // The access group is added under m_ApplTypeParentAccessGroupKey, copies
                        // from m_ApplTypeSourceAccessGroupKey, and is named after the type. A
                        // failure here also rolls back the record.
                        result += AddTypeAccessGroup(m_ApplTypeParentAccessGroupKey, m_ApplTypeSourceAccessGroupKey, appType.ApplicationType);

                        if (result.IsSuccess)
                        {
                            appType.CommitTransaction("SaveApplicationType");

                            result = PopulateChildNodes(sKey);
                        }
                        else
                        {
                            appType.RollBackTransaction("SaveApplicationType");

                            this.OpenMessageBox("Failed to create the specified application type.");
                        }
                    }
                    else
                    {
                        appType.RollBackTransaction("SaveApplicationType");

                        this.OpenMessageBox("Failed to create the specified application type.");
                    }
                }
                else
                {
                    this.OpenMessageBox("Failed to find Application Type Component in List");
                }

                this.SaveStateValue("CurrentPage", ApplicationCurrentPage.ApplicationType);
            }
            catch (Exception e)
            {
                this.OpenErrorBox(e);
            }

            return result;
        }
       
        /// <summary>
        /// Creates the access group for a fee type, but only when no access id exists at
        /// ".../Fee/&lt;code&gt; - &lt;desc&gt;/&lt;code&gt; - &lt;desc&gt;". For example, code A1
        /// with description Filing gives "A1 - Filing" repeated twice.
        /// </summary>
        private Result CreateFeeTypeAccessGroup(ref IFeeType FeeType)
        {
            Result result = Result.Success;

            try
            {
                if (FeeType != null)
                {
                    Result tempResult = Result.Success;
                    int nParentGroupId = 0;

                    // The application type is reloaded so its name is current before it is used in
                    // the access paths.
                    FeeType.ApplicationType.LoadByKey();

                    string sFeeName = string.Format("{0} - {1}", FeeType.FeeLibraryType.FeeCode, FeeType.FeeLibraryType.FeeDescription);
                    nParentGroupId = this.CurrentUser.GetAccessId("CDR/Use/Application Types/" + FeeType.ApplicationType.ApplicationType
                        + "/Fee/" + sFeeName
                        + "/" + sFeeName, ref tempResult);

                    if (nParentGroupId == 0)
                    {
                        // The group that owns the ".../Fee/Fee" access item is the parent of the
                        // new group. If that item is not found (id 0 or a failed lookup), nothing
                        // is created.
                        int nSourceGroupId = this.CurrentUser.GetAccessId("CDR/Use/Application Types/" + FeeType.ApplicationType.ApplicationType + "/Fee/Fee", ref tempResult);

                        if (tempResult.IsSuccess && nSourceGroupId > 0)
                        {
                            IAccessItem pAccessItem = (IAccessItem)this.NewComponent("Welririx.Core.AccessControl.AccessItem");
                            if (pAccessItem != null)
                            {
                                pAccessItem.AccessId = nSourceGroupId;
                                pAccessItem.LoadByKey();
                                pAccessItem.AccessGroup.LoadByKey();

                                // The new group is named after the fee and copies its contents
                                // from m_FeeTypeSourceAccessGroupKey.
                                result = AddTypeAccessGroup(pAccessItem.AccessGroup.AccessGroupKey, m_FeeTypeSourceAccessGroupKey, sFeeName);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                this.OpenErrorBox(e);
            }

            return result;
        }

        /// <summary>
        /// Brings a fee type's access group in line with its edited code and description. The
        /// stored fee type is reloaded to get the old name, which is then compared with the name on
        /// the passed object.
        /// </summary>
        private Result UpdateFeeTypeAccessGroup(ref IFeeType FeeType)
        {
            Result result = Result.Success;
            Result tempResult = Result.Success;

            try
            {
                if (FeeType != null)
                {
                    int nOldAccessId = 0;
                    int nNewAccessId = 0;

                    IFeeType pFeeType = (IFeeType)this.NewComponent("Welririx.CDR.Use.FeeType");

                    if (pFeeType != null)
                    {
                        pFeeType.FeeTypeKey = FeeType.FeeTypeKey;
                        pFeeType.LoadByKey();

                        string oldFeeName = string.Format("{0} - {1}", pFeeType.FeeLibraryType.FeeCode, pFeeType.FeeLibraryType.FeeDescription);
                        string newFeeName = string.Format("{0} - {1}", FeeType.FeeLibraryType.FeeCode, FeeType.FeeLibraryType.FeeDescription);

                        // The old path uses the stored record's application type, and the new path
                        // uses the edited object's. Both lookups share tempResult, so after both
                        // calls it holds the outcome of the new-name lookup.
                        nOldAccessId = this.CurrentUser.GetAccessId("CDR/Use/Application Types/" + pFeeType.ApplicationType.ApplicationType
                            + "/Fee/" + oldFeeName
                            + "/" + oldFeeName, ref tempResult);
                        
                        nNewAccessId = this.CurrentUser.GetAccessId("CDR/Use/Application Types/" + FeeType.ApplicationType.ApplicationType
                            + "/Fee/" + newFeeName
                            + "/" + newFeeName, ref tempResult);

                        // When the name changed and a group already exists for the new name, the
                        // old group is removed. If only the old group exists, it is renamed. If
                        // neither exists, nothing happens.
                        if (oldFeeName.CompareTo(newFeeName) != 0)
                        {
                            if (nNewAccessId > 0)
                            {
                                // old fee name and new fee name are different, but new fee acessid exists as well, delete old fee access group
                                result += DeleteTypeAccessGroup(nOldAccessId);
                            }
                            else if (nOldAccessId > 0)
                            {
                                // old fee name and new fee name are different, and the new fee acessid doesnt exist. update old fee access group with new fee name
                                result += UpdateTypeAccessGroup(nOldAccessId, newFeeName);
                            }
                        }
                        else
                        {
                            // With the name unchanged, a group is created only when the lookup
                            // reported result code 2934002 and no old access id was found.
                            if (tempResult.Code == 2934002 && nOldAccessId == 0)
                            {
                                int nSourceGroupId = this.CurrentUser.GetAccessId("CDR/Use/Application Types/" + FeeType.ApplicationType.ApplicationType + "/Fee/Fee", ref tempResult);

                                IAccessItem pAccessItem = (IAccessItem)this.NewComponent("Welririx.Core.AccessControl.AccessItem");
                                if (pAccessItem != null)
                                {
                                    pAccessItem.AccessId = nSourceGroupId;
                                    pAccessItem.LoadByKey();
                                    pAccessItem.AccessGroup.LoadByKey();

                                    result += AddTypeAccessGroup(pAccessItem.AccessGroup.AccessGroupKey, m_FeeTypeSourceAccessGroupKey, newFeeName);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                this.OpenErrorBox(e);
            }

            return result;
        }

        /// <summary>
        /// Adds a group named sGroupName under the parent group key, then copies the groups of the
        /// source group into it. Nothing is added when the parent can't be loaded or returns no
        /// data. Results from each step are accumulated with +=.
        /// </summary>
        private Result AddTypeAccessGroup(int nParentGroupKey, int nSourceGroupKey, string sGroupName)
        {
            Result result = Result.Success;

            try
            {
                IAccessGroup pAccessGroup = (IAccessGroup)this.NewComponent("Welririx.Core.AccessControl.AccessGroup");
                if (pAccessGroup != null)
                {
                    int nReturnAccessGroupKey = 0;
                    pAccessGroup.AccessGroupParent.AccessGroupKey = nParentGroupKey;
                    result += pAccessGroup.AccessGroupParent.LoadByKey();

                    if (result.IsSuccess && !result.IsNoDataFound)
                    {
                        pAccessGroup.AccessGroupName = sGroupName;
                        pAccessGroup.SourceGroupKey = nSourceGroupKey;
                        pAccessGroup.Display = true;

                        result += pAccessGroup.addAccessGrp(ref nReturnAccessGroupKey);
                        if (result.IsSuccess)
                        {
                            IAccessGroupCollection pAccessGroups = (IAccessGroupCollection)this.NewComponent("Welririx.Core.AccessControl.AccessGroupCollection");
                            if (pAccessGroups != null)
                            {
                                int total = 0;
                                // CopyGroups reports how many groups it copied through total, and
                                // that count is ignored here.
                                result += pAccessGroups.CopyGroups(nSourceGroupKey, pAccessGroup.AccessGroupKey, ref total);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                this.OpenErrorBox(e);
            }

            return result;
        }

        /// <summary>
        /// Renames an access item and its access group to the same new name in one named
        /// transaction. The commit happens only if both updates succeed, and otherwise both are
        /// rolled back.
        /// </summary>
        private Result UpdateTypeAccessGroup(int nAccessId, string sNewName)
        {
            Result result = Result.Success;

            try
            {
                IAccessItem pItem = (IAccessItem)this.NewComponent("Welririx.Core.AccessControl.AccessItem");
                if (pItem != null)
                {
                    pItem.AccessId = nAccessId;
                    pItem.LoadByKey();
                    pItem.AccessGroup.LoadByKey();

                    pItem.BeginTransaction("UpdateTypeAccessItem");

                    pItem.AccessName = sNewName;
                    result += pItem.Update();

                    if (result.IsSuccess)
                    {
                        pItem.AccessGroup.AccessGroupName = sNewName;
                        result += pItem.AccessGroup.UpdateAccessGroup();
                    }

                    if (result.IsSuccess)
                    {
                        pItem.CommitTransaction("UpdateTypeAccessItem");
                    }
                    else
                    {
                        pItem.RollBackTransaction("UpdateTypeAccessItem");
                    }
                }
            }
            catch (Exception e)
            {
                this.OpenErrorBox(e);
            }

            return result;
        }

        /// <summary>
        /// Keeps an application type's access group named after it. The stored record is reloaded
        /// to find the group under its old name at "Application Types/&lt;old&gt;/&lt;old&gt;".
        /// </summary>
        private Result UpdateApplicationTypeAccessGroup(ref IApplicationType ApplicationType)
        {
            Result result = Result.Success;

            try
            {
                if (ApplicationType != null)
                {
                    Result tempResult = Result.Success;

                    int nAccessId = 0;

                    IApplicationType pApplicationType = (IApplicationType)this.NewComponent(ApplicationTypeMoniker);
                    if (pApplicationType != null)
                    {
                        pApplicationType.ApplicationTypeKey = ApplicationType.ApplicationTypeKey;
                        pApplicationType.LoadByKey();

                        nAccessId = this.CurrentUser.GetAccessId("CDR/Use/Application Types/" + pApplicationType.ApplicationType + "/" + pApplicationType.ApplicationType, ref tempResult);
                    }

                    // A found group is renamed. When the lookup returned result code 2934001, a
                    // new group is created instead. Any other failure leaves the groups unchanged.
                    if (tempResult.IsSuccess && nAccessId > 0)
                    {
                        result += UpdateTypeAccessGroup(nAccessId, ApplicationType.ApplicationType);
                    }
                    else if (tempResult.Code == 2934001)
                    {
                        result += AddTypeAccessGroup(m_ApplTypeParentAccessGroupKey, m_ApplTypeSourceAccessGroupKey, ApplicationType.ApplicationType);
                    }
                }
            }
            catch (Exception e)
            {
                this.OpenErrorBox(e);
            }

            return result;
        }

        /// <summary>
        /// Deletes the access group that owns the given access item. Ids of 1 or less, including
        /// the 0 returned by failed lookups, are ignored.
        /// </summary>
        private Result DeleteTypeAccessGroup(int accessId)
        {
            Result result = Result.Success;

            try
            {
                if (accessId > 1)
                {
                    IAccessItem accessItem = (IAccessItem)this.NewComponent("Welririx.Core.AccessControl.AccessItem");
                    if (accessItem != null)
                    {
                        accessItem.AccessId = accessId;
                        accessItem.LoadByKey();
                        accessItem.AccessGroup.LoadByKey();

                        result += accessItem.AccessGroup.Delete();
                    }
                }
            }
            catch (Exception e)
            {
                this.OpenErrorBox(e);
            }

            return result;
        }
        
        #endregion Application Type Events
    }  // UseProcessManager
}  // Welririx.CDR.Use
