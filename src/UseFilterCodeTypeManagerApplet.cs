/*
 * Drives a web page that manages filter groups of four types (AW, WO, RR, IR) through a tree and a
 * grid control that is swapped in and out. The tree is filled lazily: InitialLoad adds four root
 * category nodes, expanding a CAT_ root lists its groups from storage, expanding a GROUP_ node
 * adds two fixed CODE_ leaves, and selecting a CODE_ leaf loads the matching link collection and
 * swaps in its grid. Grid add and delete events then create or remove link rows for the group
 * whose key LoadGrid stored under CurrentGroupKey, and reload that collection from storage. Group
 * create, modify and delete share one FilterGroup component kept in CompList and one modal page,
 * with ActionNodeId and CurrentMode state carrying the context from the open call to the save
 * call. Node ids carry the group name and its type from call to call, joined by the '¯' separator.
 */
using System;
using Welririx.CDR.Use;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Holds only constant fields. All context that must survive between requests lives elsewhere:
    /// in applet state (CurrentGroupKey, ActionNodeId, CurrentMode), in the session entry named by
    /// SessionPopupSource, and in the components that SetDefaultValues registers in CompList.
    /// </summary>
    public class UseFilterCodeTypeManagerApplet : VisualApplet
    {
        /// <summary>
        /// CompList id of the FilterGroup component shared by OnCreateGroup, OnModifyGroup,
        /// OnCreateGroupSave and OnConfirmDeleteGroup. OnCreateGroupSave reads its Name after the
        /// modal page is validated, so every step of the create or modify flow must use this same
        /// id.
        /// </summary>
        private const string m_GroupId = "FilterGroup";
        /// <summary>
        /// Further FilterGroup ids. SetDefaultValues registers each of them once, next to
        /// m_GroupId, with the same create-when-missing pattern.
        /// </summary>
        private const string m_AWGroupId = "AWFilterGroup";
        private const string m_WOGroupId = "WOFilterGroup";
        private const string m_RRGroupId = "RRFilterGroup";
        private const string m_IRGroupId = "IRFilterGroup";
        /// <summary>
        /// CompList ids of the link collections. AddGridRows looks for these strings inside a
        /// grid's Bind to choose the add handler, and LoadGrid and the add and delete handlers
        /// fetch the collections by them. If one of these strings changes, a grid whose Bind no
        /// longer contains it stops being routed to its add handler.
        /// </summary>
        private const string m_ApplTypeGroupLinkColl = "ApplTypeGroupLinkCollection";
        private const string m_WorkTypeGroupLinkColl = "WorkTypeGroupLinkCollection";
        private const string m_ApplWorkGroupLinkColl = "ApplWorkGroupLinkCollection";
        private const string m_OccupancyTypeGroupLinkColl = "OccupancyTypeGroupLinkCollection";
        private const string m_ReviewTypeGroupLinkColl = "ReviewTypeGroupLinkCollection";
        private const string m_ReviewResultGroupLinkColl = "ReviewResultGroupLinkCollection";
        private const string m_InspectionTypeGroupLinkColl = "InspectionTypeGroupLinkCollection";
        private const string m_InspectionResultGroupLinkColl = "InspectionResultGroupLinkCollection";
        /// <summary>
        /// State key for the FilterGroupKey of the group whose grid is shown. LoadGrid writes it,
        /// and CloseGrid and CleanUpStateSettings clear it. Every add and delete handler reads it
        /// and unboxes it as int, so it must hold a boxed int whenever it is set.
        /// </summary>
        private const string m_CurrentGroupKey = "CurrentGroupKey";
        /// <summary>
        /// Control id of the filter group tree. Every tree command and every TreeSelectionState
        /// read in this class uses it.
        /// </summary>
        private const string m_treeId = "trFilterGroupTree";
        private const string m_cvGroupId = "ApplType";
        private const string m_cvTypeCollId = "CodeViolationTypeCollection";
        private const string m_inspCVGroupId = "InspectionTypeCodeViolationGroup";
        private const string m_revCVGroupId = "ReviewTypeCodeViolationGroup";

        private const string m_root_id = "";

        public UseFilterCodeTypeManagerApplet() : base()
		{
		}

        /// <summary>
        /// Page that InitView sets as the applet's view. LoadGrid and CloseGrid later swap grids
        /// into its uccFilterCodeType control.
        /// </summary>
        protected override string PageUrl
        {
            get { return PagePath + "/UseFilterCodeTypeManagerTree.aspx"; }
        }

        /// <summary>
        /// Session key under which a popup opener records the id of the control that raised it. The
        /// close handler reads this key to find the control that receives the selection. Putting
        /// the applet instance id first keeps the entries of separate instances in one session
        /// apart.
        /// </summary>
        protected string SessionPopupSource
        {
            get { return VContext.InstanceId + "_SOURCE"; }
        }

        /// <summary>
        /// Calls the base cleanup first, then clears every state key this applet writes: mode,
        /// action node, popup source, current group, TypeKey and AddOrUpdate. A later use of the
        /// applet then starts with no selected group and no pending create or update mode.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("CurrentMode");
            ClearStateValue("ActionNodeId");
            ClearStateValue(this.SessionPopupSource);
            ClearStateValue(m_CurrentGroupKey);
            ClearStateValue("TypeKey");
            ClearStateValue("AddOrUpdate");
        }

        /// <summary>
        /// Registers one component per CompList id and creates each one only when GetByID returns
        /// null, so a repeated call keeps the existing instances and the data loaded into them.
        /// Nothing is created unless the base defaults succeed. TypeKey is cleared before the base
        /// call.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;
            ClearStateValue("TypeKey");
            try
            {
                result = base.SetDefaultValues();
                if (result.IsSuccess)
                {
                    // Create an instance of one group component
                    if (this.CompList.GetByID(m_GroupId) == null)
                    {
                        // A null component is skipped without any message, which leaves the id
                        // unregistered. Later GetByID calls then return null, and the handlers
                        // that need the component either return an error Result or do nothing.
                        IFilterGroup group = (IFilterGroup) ServerApplication.NewComponent("Welririx.CDR.Use.FilterGroup", null, this.CurrentUser);
                        if (group != null)
                        {
                            this.CompList.Add(group, m_GroupId);
                        }
                    }

                    // The four further FilterGroup ids follow the same create-once pattern as
                    // m_GroupId above.
                    if (this.CompList.GetByID(m_AWGroupId) == null)
                    {
                        IFilterGroup groupAW = (IFilterGroup) ServerApplication.NewComponent("Welririx.CDR.Use.FilterGroup", null, this.CurrentUser);
                        if (groupAW != null)
                        {
                            this.CompList.Add(groupAW, m_AWGroupId);
                        }
                    }

                    if (this.CompList.GetByID(m_WOGroupId) == null)
                    {
                        IFilterGroup groupWO = (IFilterGroup)ServerApplication.NewComponent("Welririx.CDR.Use.FilterGroup", null, this.CurrentUser);
                        if (groupWO != null)
                        {
                            this.CompList.Add(groupWO, m_WOGroupId);
                        }
                    }

                    if (this.CompList.GetByID(m_RRGroupId) == null)
                    {
                        IFilterGroup groupRR = (IFilterGroup)ServerApplication.NewComponent("Welririx.CDR.Use.FilterGroup", null, this.CurrentUser);
                        if (groupRR != null)
                        {
                            this.CompList.Add(groupRR, m_RRGroupId);
                        }
                    }

                    if (this.CompList.GetByID(m_IRGroupId) == null)
                    {
                        IFilterGroup groupIR = (IFilterGroup)ServerApplication.NewComponent("Welririx.CDR.Use.FilterGroup", null, this.CurrentUser);
                        if (groupIR != null)
                        {
                            this.CompList.Add(groupIR, m_IRGroupId);
                        }
                    }

                    // Create an instance of the linkapptypegroup collection
                    if (this.CompList.GetByID(m_ApplTypeGroupLinkColl) == null)
                    {
                        IApplTypeGroupLinkCollection applLink = (IApplTypeGroupLinkCollection)ServerApplication.NewComponent("Welririx.CDR.Use.ApplTypeGroupLinkCollection", null, this.CurrentUser);
                        if (applLink != null)
                        {
                            this.CompList.Add(applLink, m_ApplTypeGroupLinkColl);
                        }
                    }

                    // Collection for the WorkTypeWO leaf in LoadGrid and for the ApplWork add and
                    // delete handlers. It follows the same create-once pattern as the other
                    // collections.
                    if (this.CompList.GetByID(m_ApplWorkGroupLinkColl) == null)
                    {
                        IApplWorkGroupLinkCollection applworkLink = (IApplWorkGroupLinkCollection)ServerApplication.NewComponent("Welririx.CDR.Use.ApplWorkGroupLinkCollection", null, this.CurrentUser);
                        if (applworkLink != null)
                        {
                            this.CompList.Add(applworkLink, m_ApplWorkGroupLinkColl);
                        }
                    }

                    // Create an instance of the LinkWorkTypeGroup collection
                    if (this.CompList.GetByID(m_WorkTypeGroupLinkColl) == null)
                    {
                        IWorkTypeGroupLinkCollection workLink = (IWorkTypeGroupLinkCollection)ServerApplication.NewComponent("Welririx.CDR.Use.WorkTypeGroupLinkCollection", null, this.CurrentUser);
                        if (workLink != null)
                        {
                            this.CompList.Add(workLink, m_WorkTypeGroupLinkColl);
                        }
                    }

                    // Create an instance of the occupancyTypeGroupLink collection
                    if (this.CompList.GetByID(m_OccupancyTypeGroupLinkColl) == null)
                    {
                        IOccupancyTypeGroupLinkCollection OccLink = (IOccupancyTypeGroupLinkCollection)ServerApplication.NewComponent("Welririx.CDR.Use.OccupancyTypeGroupLinkCollection", null, this.CurrentUser);
                        if (OccLink != null)
                        {
                            this.CompList.Add(OccLink, m_OccupancyTypeGroupLinkColl);
                        }
                    }

                    // Create an instance of the LinkReviewTypeGroup collection
                    if (this.CompList.GetByID(m_ReviewTypeGroupLinkColl) == null)
                    {
                        IReviewTypeGroupLinkCollection revLink = (IReviewTypeGroupLinkCollection)ServerApplication.NewComponent("Welririx.CDR.Use.ReviewTypeGroupLinkCollection", null, this.CurrentUser);
                        if (revLink != null)
                        {
                            this.CompList.Add(revLink, m_ReviewTypeGroupLinkColl);
                        }
                    }

                    // Create an instance of the LinkReviewResultGroup collection
                    if (this.CompList.GetByID(m_ReviewResultGroupLinkColl) == null)
                    {
                        IReviewResultGroupLinkCollection revresLink = (IReviewResultGroupLinkCollection)ServerApplication.NewComponent("Welririx.CDR.Use.ReviewResultGroupLinkCollection", null, this.CurrentUser);
                        if (revresLink != null)
                        {
                            this.CompList.Add(revresLink, m_ReviewResultGroupLinkColl);
                        }
                    }

                    // Create an instance of the InspectionTypeGroupLink collection
                    if (this.CompList.GetByID(m_InspectionTypeGroupLinkColl) == null)
                    {
                        IInspectionTypeGroupLinkCollection insLink = (IInspectionTypeGroupLinkCollection)ServerApplication.NewComponent("Welririx.CDR.Use.InspectionTypeGroupLinkCollection", null, this.CurrentUser);
                        if (insLink != null)
                        {
                            this.CompList.Add(insLink, m_InspectionTypeGroupLinkColl);
                        }
                    }

                    // Create an instance of the InspectionResultGroupLink collection
                    if (this.CompList.GetByID(m_InspectionResultGroupLinkColl) == null)
                    {
                        IInspectionResultGroupLinkCollection insresLink = (IInspectionResultGroupLinkCollection)ServerApplication.NewComponent("Welririx.CDR.Use.InspectionResultGroupLinkCollection", null, this.CurrentUser);
                        if (insresLink != null)
                        {
                            this.CompList.Add(insresLink, m_InspectionResultGroupLinkColl);
                        }
                    }


                }
            }
            catch (Exception ex)
            {
                // An exception while creating components is shown in the error box and is not
                // rethrown. result keeps whatever value it held before the exception, so a caller
                // can still receive Success.
                this.OpenErrorBox(ex);
            }

            return result;
        }

        /// <summary>
        /// Only sets the view page and loads no data. The tree content is added by InitialLoad and
        /// by the expand and select handlers.
        /// </summary>
        public override Result InitView()
        {
            return base.SetViewPage(this.PageUrl);
        }

        /// <summary>
        /// Adds the four root category nodes in the order AW, WO, RR, IR and folds each
        /// InitialFilterGroup result into the returned one with +=. The first argument of each call
        /// must stay one of these four codes, because InitialFilterGroup builds the type filter and
        /// the root id from it, and LoadCategoryNode later parses that root id.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            try
            {
                result = base.InitialLoad();
                
                // The label in the second argument is the only text the user sees for the root.
                // The third argument is passed as it stands.
                result += this.InitialFilterGroup("AW", "Work Group", "none");
                result += this.InitialFilterGroup("WO", "Occupancy Group", "none");
                result += this.InitialFilterGroup("RR", "Review - Result", "none");
                result += this.InitialFilterGroup("IR", "Inspection - Result", "none");
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Adds one collapsed root node with the id 'CAT_' + code + 'Root' (for 'AW' this is
        /// 'CAT_AWRoot') and a 'Create a group' context command. It then loads the groups of that
        /// type only to learn whether any exist. The method returns the Load result, so the earlier
        /// AddCommand result is not part of it.
        /// </summary>
        protected Result InitialFilterGroup(string RootNodeTextIndex, string DisplayText, string imageFile)
        {
            Result result = Result.Success;
            TreeNodeWeb catNode = new TreeNodeWeb("CAT_" + RootNodeTextIndex + "Root", DisplayText);
            catNode.IconUrl = "none";
            catNode.IsInitiallyExpanded = false;
            // The create command is attached to root nodes here and to no other node in this
            // class. OnCreateGroup is therefore reached from a CAT_ id, and OnCreateGroupSave
            // reads that id to choose the new group's type.
            MenuCommand cmdate = new MenuCommand("Create a group", "OnCreateGroup");
            catNode.ContextMenu.Add(cmdate);
            
            result += this.Page.AddCommand(new CmdAddRootTreeNode(m_treeId, catNode));

            IFilterGroupCollection groupCol = (IFilterGroupCollection)this.NewComponent("Welririx.CDR.Use.FilterGroupCollection", this.CurrentUser);
            if (groupCol != null)
            {
                DBOperativeCollection ops = new DBOperativeCollection();
				// A code other than the four adds no filter, so the Load below would then see
				// groups of every type.
				if (RootNodeTextIndex == "AW")
				{
					ops.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.GroupType", ComparisonOperator.Equals, CDRFilterCodeGroupType.AW));
				}
				else if (RootNodeTextIndex == "WO")
				{
                    ops.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.GroupType", ComparisonOperator.Equals, CDRFilterCodeGroupType.WO));
				}
                else if (RootNodeTextIndex == "IR")
                {
                    ops.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.GroupType", ComparisonOperator.Equals, CDRFilterCodeGroupType.IR));
                }
                else if (RootNodeTextIndex == "RR")
                {
                    ops.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.GroupType", ComparisonOperator.Equals, CDRFilterCodeGroupType.RR));
                }
				
                result = (((Welririx.Core.Business.IComponent)groupCol).Load(ops));
                // Only a successful load that found no data marks the root with
                // CmdNoMoreTreeNodes. When groups exist, MakeTree fetches them later as children.
                // A failed load leaves the root unmarked and returns its failure.
                if (result.IsSuccess && result.IsNoDataFound)
                {
                    this.Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, catNode.NodeId));
                }
            }

            return result;
        }

        /// <summary>
        /// Records the raising control, creates a ReviewResult component whose Code is that
        /// control's current text, and opens the review result popup applet with the component.
        /// OnResultPopupClosed later writes the chosen key back into the same control.
        /// </summary>
        public Result OnReviewResPopup()
        {
            Result result = Result.Success;

            this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;
            // The cast expects the control value to be a string or null. Any other type throws
            // InvalidCastException, and this method has no catch for it.
            string strRes = (string)this.GetControlValue(this.VContext.SourceID);

            IReviewResult revRes = (IReviewResult)this.NewComponent("Welririx.CDR.Use.ReviewResult");
            ((IComponentCode)revRes).Code = strRes;

            result = this.CallChildApplet("Welririx.CDR.Use.UseReviewResultCodePopupApplet", new EventDelegate(this.OnResultPopupClosed)
                                          , revRes);

            return result;
        }

        /// <summary>
        /// Same flow as OnReviewResPopup, but with an InspectionResult component and the inspection
        /// result popup applet. Both popups close into OnResultPopupClosed.
        /// </summary>
        public Result OnInspectionResPopup()
        {
            Result result = Result.Success;

            this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;
            string strRes = (string)this.GetControlValue(this.VContext.SourceID);

            IInspectionResult insRes = (IInspectionResult)this.NewComponent("Welririx.CDR.Use.InspectionResult");
            ((IComponentCode)insRes).Code = strRes;

            result = this.CallChildApplet("Welririx.CDR.Use.UseInspectionResultCodePopupApplet",
                                          new EventDelegate(this.OnResultPopupClosed)
                                          , insRes);

            return result;
        }

        /// <summary>
        /// Runs when either result popup closes. It acts only when the first argument is a
        /// GridState and a source control id is still recorded in the session. Without a
        /// SelectedKey, the session entry is still removed but the control keeps its value.
        /// </summary>
        public Result OnResultPopupClosed(params object[] info)
        {
            Result result = Result.Success;

            if (info != null && info.Length > 0
                && info[0] is GridState && this.VContext.Session[this.SessionPopupSource] != null)
            {
                // The entry is removed before it is used, so a later close cannot write into the
                // control of an earlier popup.
                string sessionVarKey = (string)this.VContext.Session[this.SessionPopupSource];
                this.VContext.Session.Remove(this.SessionPopupSource);
                GridState grid = (GridState)info[0];

                if (grid.SelectedKey != null)
                {
                    result = this.SetControlValue(sessionVarKey, Converter.CastToString(grid.SelectedKey));
                }
            }

            return result;
        }

        /// <summary>
        /// Routes a grid add event to the handler whose collection id occurs in the grid's Bind.
        /// The tests are separate ifs, so a Bind that contains several ids runs each matching
        /// handler and returns only the last result. A Bind that contains none returns Success
        /// without doing anything.
        /// </summary>
        protected override Result AddGridRows(GridState grid)
        {
            Result result = Result.Success;

            if (grid.Bind.IndexOf(m_ApplTypeGroupLinkColl) > -1)
            {
                //Load Application Type
                result = this.AddApplTypeGroupLinkGridRow(grid);
            }
            
            if (grid.Bind.IndexOf(m_WorkTypeGroupLinkColl) > -1)
            {
                //Load Work Type
                result = this.AddWorkTypeGroupLinkGridRow(grid);
            }

            if (grid.Bind.IndexOf(m_ApplWorkGroupLinkColl) > -1)
            {
                //Load ApplWork
                result = this.AddApplWorkGroupLinkGridRow(grid);
            }

            if (grid.Bind.IndexOf(m_OccupancyTypeGroupLinkColl) > -1)
            {
                //Load Occupancy Type
                result = this.AddOccupancyTypeGroupLinkGridRow(grid);
            }

            if (grid.Bind.IndexOf(m_InspectionTypeGroupLinkColl) > -1)
            {
                //Load Inspection Type
                result = this.AddInspectionTypeGroupLinkGridRow(grid);
            }

            if (grid.Bind.IndexOf(m_InspectionResultGroupLinkColl) > -1)
            {
                //Load Inspection Result
                result = this.AddInspectionResultGroupLinkGridRow(grid);
            }
            
            if (grid.Bind.IndexOf(m_ReviewTypeGroupLinkColl) > -1)
            {
                //Load Review Type
                result = this.AddReviewTypeGroupLinkGridRow(grid);
            }

            if (grid.Bind.IndexOf(m_ReviewResultGroupLinkColl) > -1)
            {
                //Load Review Result
                result = this.AddReviewResultGroupLinkGridRow(grid);
            }

            return result;
        }

        /// <summary>
        /// Handles selection of a tree node. For a CODE_ leaf it loads the group by the name in the
        /// id, stores the group's key as CurrentGroupKey, loads the link collection that the id's
        /// suffix names, and swaps that collection's grid into uccFilterCodeType. Any other node
        /// closes the grid. Exceptions are shown in the error box.
        /// </summary>
        public void LoadGrid()
        {
            try
            {
                Result result = Result.Success;
                TreeSelectionState node = this.GetControlValue(m_treeId) as TreeSelectionState;

                // Without a tree selection value the method does nothing.
                if (node != null)
                {
                    string nodeId = node.ActionNodeId;
                    if (nodeId.StartsWith("CODE_") == true)
                    {
                        // The name is the text between the 5-character 'CODE_' prefix and the
                        // first '¯'. Example: in 'CODE_Main¯WorkTypeAW' the '¯' is at index 9, so
                        // Substring(5, 9 - 5) gives 'Main'. This matches the ids that
                        // LoadGroupNode builds.
                        string groupName = nodeId.Substring(5, nodeId.IndexOf("¯") - 5);

                        IFilterGroup group = (IFilterGroup)NewComponent("Welririx.CDR.Use.FilterGroup", this.CurrentUser);
                        if (group != null)
                        {
                            group.Name = groupName;
                            
                            // The group is found by the Name just set. A name with no stored group
                            // takes the 'Invalid Group Name.' branch.
                            result = group.LoadByID();

                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                // The key is saved before the suffix branches, so the add and
                                // delete handlers act on this group even when the blank message is
                                // shown instead of a grid.
                                this.SaveStateValue(m_CurrentGroupKey, group.FilterGroupKey);

                                // One operative list is filled by whichever branch runs. Each
                                // branch filters its collection by the group's name, while the add
                                // and delete handlers later reload it by the group's key.
                                DBOperativeCollection dbOps = new DBOperativeCollection();
                                // Each suffix selects one collection and one grid control. A
                                // suffix not listed below loads nothing and leaves the current
                                // view in place, although CurrentGroupKey has already changed.
                                if (nodeId.EndsWith("¯ApplicationTypeAW"))
                                {
                                    IApplTypeGroupLinkCollection applType = (IApplTypeGroupLinkCollection)this.CompList.GetByID(m_ApplTypeGroupLinkColl);
                                    if (applType != null)
                                    {
                                        // Clearing first drops the rows of a previously shown
                                        // group from the shared CompList instance before this
                                        // group's rows are loaded.
                                        applType.Clear();
                                        dbOps.Add(new IDOperativeByCommonID("CDR.Use", "ApplTypeGroupLink.FilterGroup.Name", ComparisonOperator.Equals, groupName));
                                        applType.Load(dbOps);
                                        this.SwapView("uccFilterCodeType", this.PagePath + "/UseApplTypeGroupGrid.ascx");
                                    }
                                    else
                                    {
                                        this.OpenMessageBox("Unable to load ApplTypeGroupLinkCollection into the grid.");
                                    }
                                }
                                else if (nodeId.EndsWith("¯WorkTypeAW"))
                                {
                                    // When the group's ShowAllCode is set, the per-code grid is
                                    // replaced by UseBlankMsg. The OccupancyTypeWO, ResultIR and
                                    // ResultRR leaves follow the same rule; ApplicationTypeAW,
                                    // WorkTypeWO, InspectionTypeIR and ReviewTypeRR always load
                                    // their grid.
                                    if (group.ShowAllCode == false)
                                    {
                                        IWorkTypeGroupLinkCollection workType = (IWorkTypeGroupLinkCollection)this.CompList.GetByID(m_WorkTypeGroupLinkColl);
                                        if (workType != null)
                                        {
                                            workType.Clear();
                                            dbOps.Add(new IDOperativeByCommonID("CDR.Use", "WorkTypeGroupLink.FilterGroup.Name", ComparisonOperator.Equals, groupName));
                                            workType.Load(dbOps);
                                            this.SwapView("uccFilterCodeType", this.PagePath + "/UseWorkTypeGroupGrid.ascx");
                                        }
                                        else
                                        {
                                            this.OpenMessageBox("Unable to load WorkTypeGroupLinkCollection into the grid.");
                                        }
                                    }
                                    else
                                    {
                                        this.SwapView("uccFilterCodeType", this.PagePath + "/UseBlankMsg.ascx");
                                    }
                                }
                                else if (nodeId.EndsWith("¯WorkTypeWO"))
                                {
                                    IApplWorkGroupLinkCollection applWork = (IApplWorkGroupLinkCollection)this.CompList.GetByID(m_ApplWorkGroupLinkColl);
                                    if (applWork != null)
                                    {
                                        applWork.Clear();
                                        // For WorkTypeWO the shown group is the WorkOccGroup side
                                        // of an ApplWork link, so this branch filters on that
                                        // path. This matches the ApplWork add and delete handlers,
                                        // which set WorkOccGroup to the current key.
                                        dbOps.Add(new IDOperativeByCommonID("CDR.Use", "ApplWorkGroupLink.WorkOccGroup.Name", ComparisonOperator.Equals, groupName));
                                        applWork.Load(dbOps);
                                        this.SwapView("uccFilterCodeType", this.PagePath + "/UseApplWorkGroupGrid.ascx");
                                    }
                                    else
                                    {
                                        this.OpenMessageBox("Unable to load ApplWorkGroupLinkCollection into the grid.");
                                    }
                                }
                                else if (nodeId.EndsWith("¯OccupancyTypeWO"))
                                {
                                    if (group.ShowAllCode == false)
                                    {
                                        IOccupancyTypeGroupLinkCollection occupancyType = (IOccupancyTypeGroupLinkCollection)this.CompList.GetByID(m_OccupancyTypeGroupLinkColl);
                                        if (occupancyType != null)
                                        {
                                            occupancyType.Clear();
                                            dbOps.Add(new IDOperativeByCommonID("CDR.Use", "OccupancyTypeGroupLink.FilterGroup.Name", ComparisonOperator.Equals, groupName));
                                            occupancyType.Load(dbOps);
                                            this.SwapView("uccFilterCodeType", this.PagePath + "/UseOccupancyTypeGroupGrid.ascx");
                                        }
                                        else
                                        {
                                            this.OpenMessageBox("Unable to load OccupancyTypeGroupLinkCollection into the grid.");
                                        }
                                    }
                                    else
                                    {
                                        this.SwapView("uccFilterCodeType", this.PagePath + "/UseBlankMsg.ascx");
                                    }
                                }
                                else if (nodeId.EndsWith("¯InspectionTypeIR"))
                                {
                                    IInspectionTypeGroupLinkCollection instypeColl = (IInspectionTypeGroupLinkCollection)this.CompList.GetByID(m_InspectionTypeGroupLinkColl);
                                    if (instypeColl != null)
                                    {
                                        instypeColl.Clear();
                                        dbOps.Add(new IDOperativeByCommonID("CDR.Use", "InspectionTypeGroupLink.FilterGroup.Name", ComparisonOperator.Equals, groupName));
                                        instypeColl.Load(dbOps);
                                        this.SwapView("uccFilterCodeType", this.PagePath + "/UseInspectionTypeGroupGrid.ascx");
                                    }
                                    else
                                    {
                                        this.OpenMessageBox("Unable to load InspectionTypeGroupLinkCollection into the grid.");
                                    }
                                }
                                else if (nodeId.EndsWith("¯ResultIR"))
                                {
                                    if (group.ShowAllCode == false)
                                    {
                                        IInspectionResultGroupLinkCollection insresColl = (IInspectionResultGroupLinkCollection)this.CompList.GetByID(m_InspectionResultGroupLinkColl);
                                        if (insresColl != null)
                                        {
                                            insresColl.Clear();
                                            dbOps.Add(new IDOperativeByCommonID("CDR.Use", "InspectionResultGroupLink.FilterGroup.Name", ComparisonOperator.Equals, groupName));
                                            insresColl.Load(dbOps);
                                            this.SwapView("uccFilterCodeType", this.PagePath + "/UseInspectionResultGroupGrid.ascx");
                                        }
                                        else
                                        {
                                            this.OpenMessageBox("Unable to load InspectionResultGroupLinkCollection into the grid.");
                                        }
                                    }
                                    else
                                    {
                                        this.SwapView("uccFilterCodeType", this.PagePath + "/UseBlankMsg.ascx");
                                    }
                                }
                                else if (nodeId.EndsWith("¯ReviewTypeRR"))
                                {
                                    IReviewTypeGroupLinkCollection revtypeColl = (IReviewTypeGroupLinkCollection)this.CompList.GetByID(m_ReviewTypeGroupLinkColl);
                                    if (revtypeColl != null)
                                    {
                                        revtypeColl.Clear();
                                        dbOps.Add(new IDOperativeByCommonID("CDR.Use", "ReviewTypeGroupLink.FilterGroup.Name", ComparisonOperator.Equals, groupName));
                                        revtypeColl.Load(dbOps);
                                        this.SwapView("uccFilterCodeType", this.PagePath + "/UseReviewTypeGroupGrid.ascx");
                                    }
                                    else
                                    {
                                        this.OpenMessageBox("Unable to load ReviewTypeGroupLinkCollection into the grid.");
                                    }
                                }
                                else if (nodeId.EndsWith("¯ResultRR"))
                                {
                                    if (group.ShowAllCode == false)
                                    {
                                        IReviewResultGroupLinkCollection revresColl = (IReviewResultGroupLinkCollection)this.CompList.GetByID(m_ReviewResultGroupLinkColl);
                                        if (revresColl != null)
                                        {
                                            revresColl.Clear();
                                            dbOps.Add(new IDOperativeByCommonID("CDR.Use", "ReviewResultGroupLink.FilterGroup.Name", ComparisonOperator.Equals, groupName));
                                            revresColl.Load(dbOps);
                                            this.SwapView("uccFilterCodeType", this.PagePath + "/UseReviewResultGroupGrid.ascx");
                                        }
                                        else
                                        {
                                            this.OpenMessageBox("Unable to load ReviewResultGroupLinkCollection into the grid.");
                                        }
                                    }
                                    else
                                    {
                                        this.SwapView("uccFilterCodeType", this.PagePath + "/UseBlankMsg.ascx");
                                    }
                                }
                            }
                            else
                            {
                                this.OpenMessageBox("Invalid Group Name.");
                            }
                        }
                        else
                        {
                            this.OpenMessageBox("Unable to create filter group component.");
                        }
                    }
                    else
                    {
                        // Any node that is not a CODE_ leaf, whether a root or a group, hides the
                        // grid and clears CurrentGroupKey.
                        this.CloseGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
        }

        /// <summary>
        /// Records the raising control and opens the work group search popup with 'CDR.Use' as its
        /// only argument. WorkGroupPopupClosed handles the close.
        /// </summary>
        public Result OnWorkGroupPopup()
        {
            Result result = Result.Success;

            this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;

            object[] args = { "CDR.Use" };

            result = this.CallChildApplet("Welririx.CDR.WorkGroupSearchPopupApplet",
                                          new EventDelegate(this.WorkGroupPopupClosed), args);
            return result;
        }

        /// <summary>
        /// Fills the source control with the selected key and moves focus to it. A popup closed
        /// without a selection leaves the control unchanged. Unlike OnResultPopupClosed, this does
        /// not check that a session entry exists before using it.
        /// </summary>
        public Result WorkGroupPopupClosed(params object[] info)
        {
            Result result = Result.Success;

            if (info != null && info.Length > 0 && info[0] is GridState && ((GridState)info[0]).SelectedKey != null)
            {
                string sessionVarKey = (string)this.VContext.Session[this.SessionPopupSource];
                this.VContext.Session.Remove(this.SessionPopupSource);

                this.SetControlValue(sessionVarKey, ((GridState)info[0]).SelectedKey.ToString());

                // Set the focus
                result = this.Page.AddCommand(new CmdSetFocus(sessionVarKey));
            }

            return result;
        }

        /// <summary>
        /// Only asks for confirmation. The answer arrives in OnConfirmDeleteGroup, with Yes as the
        /// default button.
        /// </summary>
        public Result OnDeleteGroup()
        {
            Result result = Result.Success;
            
            result = OpenMessageBox("Do you want to remove this group?", CmdShowMessageBox.MessageBoxType.YesNo
                                          , new EventDelegate(this.OnConfirmDeleteGroup),
                                          CmdShowMessageBox.MessageBoxButton.Yes);
            return result;
        }

        /// <summary>
        /// Deletes the group whose GROUP_ node is the tree's action node. It does so only after a
        /// 'Yes' answer and only when the group has no ApplWork relationships and no WorkOcc
        /// relationships. On success it reloads the root of the group's type and closes the grid.
        /// Exceptions are shown in the error box.
        /// </summary>
        public Result OnConfirmDeleteGroup(params object[] obj)
        {
            Result result = Result.Success;
            try
            {
                // obj[0] is the pressed button as text, and only an exact 'Yes' goes on. An empty
                // array skips everything and returns Success.
                if (obj.Length > 0 && Converter.CastToString(obj[0]).Equals("Yes") == true)
                {
                    // Uses the shared component, so a delete overwrites whatever the create or
                    // modify flow had loaded into it.
                    IFilterGroup group = (IFilterGroup)this.CompList.GetByID(m_GroupId);

                    if (group != null)
                    {
                        TreeSelectionState node = this.GetControlValue(m_treeId) as TreeSelectionState;

                        if (node != null)
                        {
                            string nodeId = node.ActionNodeId;
                            // The offset 6 is the length of 'GROUP_'. Example: in 'GROUP_Main¯AW'
                            // the '¯' is at index 10, so Substring(6, 10 - 6) gives 'Main'. An id
                            // without '¯' makes IndexOf return -1, Substring then throws, and the
                            // catch shows the error.
                            string groupName = nodeId.Substring(6, nodeId.IndexOf("¯") - 6);

                            group.Name = groupName;
                            result = group.LoadByID();

                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                //Get the type value
                                string catNodeId = "";
                                // Maps the loaded group type back to the id of its root node,
                                // built the same way InitialFilterGroup builds it, so that root
                                // can be reloaded after the delete.
                                if (group.GroupType == CDRFilterCodeGroupType.AW)
                                    catNodeId = "CAT_AWRoot";
                                else if (group.GroupType == CDRFilterCodeGroupType.WO)
                                    catNodeId = "CAT_WORoot";
                                else if (group.GroupType == CDRFilterCodeGroupType.IR)
                                    catNodeId = "CAT_IRRoot";
                                else if (group.GroupType == CDRFilterCodeGroupType.RR)
                                    catNodeId = "CAT_RRRoot";

                                // Both relationship lists must be empty. When WorkOcc links exist,
                                // their message is shown even if ApplWork links exist too.
                                if (group.ApplWorkRelationships.Count == 0 && group.WorkOccRelationships.Count == 0)
                                {
                                    result = group.Delete();

                                    if (result.IsSuccess)
                                    {
                                        this.LoadChildren(catNodeId);
                                        this.CloseGrid();
                                    }
                                }
                                else
                                {
                                    string stringMsg = "";

                                    if (group.WorkOccRelationships.Count > 0)
                                    {
                                        stringMsg = "This group is being used by Work-Occupancy Type. Remove it before deleting this group.";
                                    }
                                    else
                                    {
                                        stringMsg = "Remove ApplicationType-WorkType Group link before deleting this group.";
                                    }

                                    this.OpenMessageBox(stringMsg);
                                }
                            }
                            else
                            {
                                this.OpenMessageBox("Cannot load selected group.");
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
        /// Loads the selected group into the shared component by the name in its GROUP_ id and
        /// opens the modal edit page in UPDATE mode. ActionNodeId is set to the type's root, not to
        /// the group node, because OnCreateGroupSave passes it on for LoadChildren to rebuild the
        /// list of groups after saving.
        /// </summary>
        public Result OnModifyGroup()
        {
            Result result = Result.Success;
            try
            {
                IFilterGroup group = (IFilterGroup)this.CompList.GetByID(m_GroupId);

                if (group != null)
                {
                    TreeSelectionState node = this.GetControlValue(m_treeId) as TreeSelectionState;

                    if (node != null)
                    {
                        string nodeId = node.ActionNodeId;
                        string groupName = nodeId.Substring(6, nodeId.IndexOf("¯") - 6);

                        group.Name = groupName;
                        result = group.LoadByID();

                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            //Get the type value
                            string catNodeId = "";
                            if (group.GroupType == CDRFilterCodeGroupType.AW)
                                catNodeId = "CAT_AWRoot";
                            else if (group.GroupType == CDRFilterCodeGroupType.WO)
                                catNodeId = "CAT_WORoot";
                            else if (group.GroupType == CDRFilterCodeGroupType.IR)
                                catNodeId = "CAT_IRRoot";
                            else if (group.GroupType == CDRFilterCodeGroupType.RR)
                                catNodeId = "CAT_RRRoot";

                            // These two state values are the contract with OnCreateGroupSave. It
                            // reads ActionNodeId for the reload and CurrentMode to choose between
                            // Update and Add.
                            this.SaveStateValue("ActionNodeId", catNodeId);
                            this.SaveStateValue("CurrentMode", "UPDATE");
                            result = base.OpenModalWindow(this.PagePath + "/UseFilterCodeManagerFilterGroup.aspx", 450, 286, "Modify a Filter Group");
                        }
                        else
                        {
                            this.OpenMessageBox("Cannot load selected group.");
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
        /// Empties CompList before closing the view. A later SetDefaultValues call creates the
        /// components again, because it creates each one only when its id is missing.
        /// </summary>
        public Result OnFilterSetupClosed()
        {
            // Clear the component list to free up memory
            CompList.Clear();
            return CloseView();
        }

        /// <summary>
        /// Prepares the shared component for a new group. It clears the component, records the
        /// clicked node and sets ADD mode before opening the same modal page that OnModifyGroup
        /// uses. Nothing happens when the shared component or the tree selection is missing.
        /// </summary>
        public Result OnCreateGroup()
        {
            Result result = Result.Success;

            try
            {
                IFilterGroup group = (IFilterGroup)this.CompList.GetByID(m_GroupId);

                if (group != null)
                {
                    group.Clear();

                    TreeSelectionState node = this.GetControlValue(m_treeId) as TreeSelectionState;

                    if (node != null)
                    {
                        string nodeId = node.ActionNodeId;

                        this.SaveStateValue("ActionNodeId", nodeId);
                        this.SaveStateValue("CurrentMode", "ADD");
                        result = base.OpenModalWindow(this.PagePath + "/UseFilterCodeManagerFilterGroup.aspx", 450, 286, "Create a Filter Group");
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
        /// Saves the group entered on the modal page. A second FilterGroup is loaded by the entered
        /// Name to detect a name clash. ADD needs no stored group with that name. UPDATE accepts
        /// either no match or a match with the same FilterGroupKey, which is a group keeping its
        /// own name. On success the modal closes and the shared component is cleared.
        /// </summary>
        public Result OnCreateGroupSave()
        {
            Result result = Result.Success;
            try
            {
                IFilterGroup group = (IFilterGroup)this.CompList.GetByID(m_GroupId);

                if (group != null && this.ValidatePageControls())
                {
                    // Both values were set by OnCreateGroup or OnModifyGroup. If neither ran, mode
                    // is null, ToUpper throws, and the catch shows the error.
                    string nodeId = (string)this.GetStateValue("ActionNodeId");
                    string mode = (string)this.GetStateValue("CurrentMode");
                    IFilterGroup grp = (IFilterGroup)this.NewComponent("Welririx.CDR.Use.FilterGroup", this.CurrentUser);
                    if (grp != null)
                    {
                        grp.Name = group.Name;
                        result = grp.LoadByID();

                        if (mode.ToUpper() == "ADD")
                        {
                            if (result.IsSuccess && result.IsNoDataFound)
                            {
                                // The new group's type comes from the root whose create command
                                // was used. These prefix tests match the ids InitialFilterGroup
                                // builds, such as 'CAT_WORoot'.
                                if (nodeId.StartsWith("CAT_AWRoot"))
                                    group.GroupType = CDRFilterCodeGroupType.AW;
                                else if (nodeId.StartsWith("CAT_WORoot"))
                                    group.GroupType = CDRFilterCodeGroupType.WO;
                                else if (nodeId.StartsWith("CAT_IRRoot"))
                                    group.GroupType = CDRFilterCodeGroupType.IR;
                                else if (nodeId.StartsWith("CAT_RRRoot"))
                                    group.GroupType = CDRFilterCodeGroupType.RR;
                                result = group.Add();
                                if (result.IsSuccess)
                                {
                                    // Closes the modal first, naming LoadChildren and the root id,
                                    // which fits this class's public LoadChildren(string). The
                                    // shared component is cleared only after that.
                                    result = this.CloseModalView("LoadChildren", nodeId);
                                    group.Clear();
                                }
                            }
                            else if (!result.IsNoDataFound)
                            {
                                // Reached when a group with that name exists. It is also reached
                                // when the load failed without a no-data mark.
                                this.SetValidationMessage("ebGroupName", "Duplicate group name found.");
                            }
                        }
                        else if (mode.ToUpper() == "UPDATE")
                        {
                            // Example: while editing key 7 with its name unchanged, the lookup
                            // loads key 7, and 7 == 7 lets Update run. Renaming it to a name held
                            // by key 9 gives 9 != 7 and the duplicate message.
                            if (result.IsSuccess && (result.IsNoDataFound || (!result.IsNoDataFound && grp.FilterGroupKey == group.FilterGroupKey)))
                            {
                                result = group.Update();
                                if (result.IsSuccess)
                                {
                                    result = this.CloseModalView("LoadChildren", nodeId);
                                    group.Clear();
                                }
                            }
                            else if (!result.IsNoDataFound)
                            {
                                this.SetValidationMessage("ebGroupName", "Duplicate group name found.");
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
        /// Tree expand handler. It reads the action node id and passes it to LoadChildren;
        /// exceptions are shown in the error box.
        /// </summary>
        public void MakeTree()
        {
            try
            {
                TreeSelectionState node = this.GetControlValue(m_treeId) as TreeSelectionState;

                if (node != null)
                {
                    string nodeId = node.ActionNodeId;
                    this.LoadChildren(nodeId);
                }
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
        }

        /// <summary>
        /// Dispatches on the id prefix: CAT_ roots list their groups, and GROUP_ nodes get their
        /// two leaves. CODE_ ids and any other ids do nothing here, and LoadGroupNode marks each
        /// CODE_ leaf with CmdNoMoreTreeNodes.
        /// </summary>
        public void LoadChildren(string nodeId)
        {
            if (nodeId.StartsWith("CAT_") == true)
            {
                this.LoadCategoryNode(nodeId);
            }
            else if (nodeId.StartsWith("GROUP_") == true)
            {
                this.LoadGroupNode(nodeId);
            }
        }

        /// <summary>
        /// Deletes the links whose keys the application type grid reports as deleted, for the group
        /// in CurrentGroupKey. Each key is read as an ApplicationTypeKey, and the link is loaded by
        /// group key and type key and deleted only when found. Afterwards the collection is rebuilt
        /// from storage and the grid is refreshed, so the grid shows what is actually stored.
        /// </summary>
        public Result OnDeleteApplTypeGroupLink()
        {
            Result result = Result.Success;
            try
            {
                IApplTypeGroupLinkCollection groupapplcoll = (IApplTypeGroupLinkCollection)this.CompList.GetByID(m_ApplTypeGroupLinkColl);
                // A missing collection, a missing grid, or a grid without deleted keys returns an
                // error Result with code 100 at once, before anything in storage is touched.
                if (groupapplcoll == null)
                {
                    return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                if (this.GetStateValue(m_CurrentGroupKey) != null)
                {
                    // The unboxing cast needs a boxed int in state. Any other type throws
                    // InvalidCastException into the catch below.
                    int group = (int)this.GetStateValue(m_CurrentGroupKey);

                    // This first instance only serves the null check. Each key below gets a fresh
                    // component, so no loaded state carries over from one key to the next.
                    IApplTypeGroupLink groupappl = (IApplTypeGroupLink)this.NewComponent("Welririx.CDR.Use.ApplTypeGroupLink", this.CurrentUser);

                    if (groupappl != null)
                    {
                        //Get the app grid, and loop through, deleting selected rows
                        GridState applGrid = (GridState)this.GetControlValueContaining("grApplTypeGroupLink");
                        // GetControlValueContaining finds the grid by part of its control id.
                        // GetGridName does the same matching by suffix.
                        if (applGrid == null || applGrid.DeletedKeys.Count == 0)
                        {
                            return new Result(100, ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
                        }

                        // The loop body runs only while result is a success, so the first failed
                        // load or delete leaves the remaining keys untouched. A link that loads
                        // with no data shows 'Cannot load selected link'.
                        foreach (object objKey in applGrid.DeletedKeys)
                        {
                            if (result.IsSuccess)
                            {
                                groupappl = (IApplTypeGroupLink)this.NewComponent("Welririx.CDR.Use.ApplTypeGroupLink", this.CurrentUser);
                                groupappl.FilterGroup.FilterGroupKey = group;
                                groupappl.ApplicationType.ApplicationTypeKey = Converter.CastToInt(objKey);
                                result = groupappl.LoadByKey();

                                if (result.IsSuccess && !result.IsNoDataFound)
                                {
                                    result = groupappl.Delete();
                                    if (result.IsSuccess)
                                    {
                                        //When that's successful, we should
                                        //remove it from the arraylist also.
                                        groupapplcoll.RemoveByKey(groupappl.PrimaryKey);
                                    }
                                }
                                else if (result.IsNoDataFound)
                                {
                                    this.OpenMessageBox("Cannot load selected link");
                                }
                            }
                        }
                        //Clear out the collection
                        //and reload
                        groupapplcoll.Clear();
                        // Reloads by setting the collection's FilterGroup key and calling Load,
                        // whereas LoadGrid filters by the group's name.
                        groupapplcoll.FilterGroup = group;
                        // += combines the reload result with the loop's result instead of
                        // replacing it.
                        result += groupapplcoll.Load();
                        applGrid.Refresh(true);
                    }
                }
                else
                {
                    this.OpenMessageBox("Cannot find selected group key");
                }


            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Adds a link for each added row of the application type grid. In each row only the cells
        /// whose column Bind ends with '.ApplicationType' are used. The text must name an existing
        /// ApplicationType (LoadByID) that is not already linked. Invalid and duplicate entries get
        /// a validation message on the grid's application type column.
        /// </summary>
        private Result AddApplTypeGroupLinkGridRow(GridState grid)
        {
            Result result = Result.Success;
            bool boolSuccessRowAdded = false;

            try
            {
                // Finds the full control id ending in the grid name. '!gcApplType' is appended to
                // it to name the control that receives validation messages.
                string gridId = this.GetGridName("grApplTypeGroupLink");
                string appCtrlName = gridId + "!gcApplType";

                IApplTypeGroupLinkCollection groupapplcoll = (IApplTypeGroupLinkCollection)this.CompList.GetByID(m_ApplTypeGroupLinkColl);
                if (groupapplcoll == null)
                {
                    return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                if (this.GetStateValue(m_CurrentGroupKey) != null)
                {
                    int group = (int)this.GetStateValue(m_CurrentGroupKey);

                    IApplTypeGroupLink groupappl = (IApplTypeGroupLink)this.NewComponent("Welririx.CDR.Use.ApplTypeGroupLink", this.CurrentUser);

                    if (groupappl != null)
                    {
                        //Get the app grid, and loop through, adding rows for selected applications
                        GridState applGrid = (GridState)this.GetControlValueContaining("grApplTypeGroupLink");
                        // Without added rows this returns an error Result before any work. The
                        // inspection type and review type handlers need only the grid itself.
                        if (applGrid == null || applGrid.AddedRows.Count == 0)
                        {
                            return new Result(100, ResultSeverity.Error, "Could not find grid or grids added rows in control list");
                        }

                        // Rows are processed only while result stays a success. The first failed
                        // LoadByID or Add leaves the rows after it unprocessed.
                        foreach (GridState.GridRow row in applGrid.AddedRows)
                        {
                            if (result.IsSuccess)
                            {
                                groupappl = (IApplTypeGroupLink)this.NewComponent("Welririx.CDR.Use.ApplTypeGroupLink", this.CurrentUser);

                                foreach (GridState.GridCell cell in row.Cells)
                                {
                                    string strBind = cell.Column.Bind;
                                    if (strBind.EndsWith(".ApplicationType"))
                                    {
                                        IApplicationType appltype = (IApplicationType)this.NewComponent("Welririx.CDR.Use.ApplicationType", this.CurrentUser);
                                        appltype.ApplicationType = (string)cell.Value;
                                        result = appltype.LoadByID();
                                        if (result.IsSuccess && !result.IsNoDataFound)
                                        {
                                            bool boolFound = false;
                                            // Only links already in the collection are checked,
                                            // and the comparison uses ToUpper and Trim, so 'abc '
                                            // matches 'ABC'. Rows added earlier in this same pass
                                            // are not in the collection until the reload below, so
                                            // two new rows with the same value both pass this
                                            // check.
                                            foreach (IApplTypeGroupLink applGroup in groupapplcoll)
                                            {
                                                if (((IApplTypeGroupLink)applGroup).ApplicationType.ApplicationType.ToUpper().Trim() == ((string)cell.Value).ToUpper().Trim())
                                                    boolFound = true;
                                            }

                                            if (!boolFound)
                                            {
                                                groupappl.FilterGroup.FilterGroupKey = group;
                                                // The link takes the type by its text value; the
                                                // lookup above only confirmed that the type exists.
                                                groupappl.ApplicationType.ApplicationType = (string)cell.Value;

                                                result = groupappl.Add();
                                                if (result.IsSuccess)
                                                {
                                                    boolSuccessRowAdded = true;
                                                }
                                            }
                                            else
                                            {
                                                this.SetValidationMessage(appCtrlName, "Duplicate found.");
                                            }
                                        }
                                        else
                                        {
                                            this.SetValidationMessage(appCtrlName, "Invalid application type.");
                                        }
                                    }
                                }
                            }
                        }

                        //Clear out the collection
                        //and reload
                        if (boolSuccessRowAdded)
                        {
                            groupapplcoll.Clear();
                            groupapplcoll.FilterGroup = group;
                            // Reached only when at least one Add succeeded. The reload by key
                            // replaces the rows in memory with the stored ones, including the rows
                            // just added.
                            result += groupapplcoll.Load();
                            applGrid.Refresh(true);
                        }
                    }
                }
                else
                {
                    this.OpenMessageBox("Cannot find selected group key");
                }


            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Same delete flow as OnDeleteApplTypeGroupLink, with three differences. The current group
        /// is the WorkOccGroup side, and each deleted key is converted with CastToInt to the
        /// FilterGroupKey of the linked ApplWork group. The link is fetched with Load rather than
        /// LoadByKey, and the rebuild filters by WorkOccGroup.
        /// </summary>
        public Result OnDeleteApplWorkGroupLink()
        {
            Result result = Result.Success;
            try
            {
                IApplWorkGroupLinkCollection groupapplcoll = (IApplWorkGroupLinkCollection)this.CompList.GetByID(m_ApplWorkGroupLinkColl);
                if (groupapplcoll == null)
                {
                    return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                if (this.GetStateValue(m_CurrentGroupKey) != null)
                {
                    int group = (int)this.GetStateValue(m_CurrentGroupKey);

                    IApplWorkGroupLink groupappl = (IApplWorkGroupLink)this.NewComponent("Welririx.CDR.Use.ApplWorkGroupLink", this.CurrentUser);

                    if (groupappl != null)
                    {
                        //Get the app grid, and loop through, deleting selected rows
                        GridState applGrid = (GridState)this.GetControlValueContaining("grApplWorkGroupLink");
                        if (applGrid == null || applGrid.DeletedKeys.Count == 0)
                        {
                            return new Result(100, ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
                        }

                        foreach (object objKey in applGrid.DeletedKeys)
                        {
                            if (result.IsSuccess)
                            {
                                groupappl = (IApplWorkGroupLink)this.NewComponent("Welririx.CDR.Use.ApplWorkGroupLink", this.CurrentUser);
                                // Both sides of the link are filter group keys: the current group
                                // on the WorkOccGroup side and the deleted key on the
                                // ApplWorkGroup side.
                                groupappl.WorkOccGroup.FilterGroupKey = group;
                                groupappl.ApplWorkGroup.FilterGroupKey = Converter.CastToInt(objKey);
                                result = groupappl.Load();

                                if (result.IsSuccess && !result.IsNoDataFound)
                                {
                                    result = groupappl.Delete();
                                    if (result.IsSuccess)
                                    {
                                        //When that's successful, we should
                                        //remove it from the arraylist also.
                                        groupapplcoll.RemoveByKey(groupappl.PrimaryKey);
                                    }
                                }
                                else if (result.IsNoDataFound)
                                {
                                    this.OpenMessageBox("Cannot load selected link");
                                }
                            }
                        }
                        //Clear out the collection
                        //and reload
                        groupapplcoll.Clear();
                        groupapplcoll.WorkOccGroup = group;
                        result += groupapplcoll.Load();
                        applGrid.Refresh(true);
                    }
                }
                else
                {
                    this.OpenMessageBox("Cannot find selected group key");
                }


            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Links entered groups, by name, to the current group as its ApplWork side. Cells bound to
        /// a path ending in 'ApplWorkGroup.Name' must name an existing group whose GroupType is AW.
        /// A group of another type and an unknown name get different validation messages.
        /// Validation messages go to this grid's '!gcApplType' control.
        /// </summary>
        private Result AddApplWorkGroupLinkGridRow(GridState grid)
        {
            Result result = Result.Success;
            bool boolSuccessRowAdded = false;

            try
            {
                string gridId = this.GetGridName("grApplWorkGroupLink");
                string appCtrlName = gridId + "!gcApplType";

                IApplWorkGroupLinkCollection groupapplcoll = (IApplWorkGroupLinkCollection)this.CompList.GetByID(m_ApplWorkGroupLinkColl);
                if (groupapplcoll == null)
                {
                    return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                if (this.GetStateValue(m_CurrentGroupKey) != null)
                {
                    int group = (int)this.GetStateValue(m_CurrentGroupKey);

                    IApplWorkGroupLink groupappl = (IApplWorkGroupLink)this.NewComponent("Welririx.CDR.Use.ApplWorkGroupLink", this.CurrentUser);

                    if (groupappl != null)
                    {
                        //Get the app grid, and loop through, adding rows for selected applications
                        GridState applGrid = (GridState)this.GetControlValueContaining("grApplWorkGroupLink");
                        if (applGrid == null || applGrid.AddedRows.Count == 0)
                        {
                            return new Result(100, ResultSeverity.Error, "Could not find grid or grids added rows in control list");
                        }

                        foreach (GridState.GridRow row in applGrid.AddedRows)
                        {
                            if (result.IsSuccess)
                            {
                                groupappl = (IApplWorkGroupLink)this.NewComponent("Welririx.CDR.Use.ApplWorkGroupLink", this.CurrentUser);

                                foreach (GridState.GridCell cell in row.Cells)
                                {
                                    string strBind = cell.Column.Bind;
                                    // The cell holds a group name, not a key. LoadByID resolves
                                    // that name the same way LoadGrid resolves the name in a CODE_
                                    // id.
                                    if (strBind.EndsWith("ApplWorkGroup.Name"))
                                    {
                                        IFilterGroup filtergroup = (IFilterGroup)this.NewComponent("Welririx.CDR.Use.FilterGroup", this.CurrentUser);
                                        filtergroup.Name = (string)cell.Value;
                                        result = filtergroup.LoadByID();
                                        if (result.IsSuccess && !result.IsNoDataFound)
                                        {
                                            // Only AW groups may be linked from this grid; the
                                            // type test runs before the duplicate check.
                                            if (filtergroup.GroupType == CDRFilterCodeGroupType.AW)
                                            {
                                                bool boolFound = false;
                                                foreach (IApplWorkGroupLink applGroup in groupapplcoll)
                                                {
                                                    if (((IApplWorkGroupLink)applGroup).ApplWorkGroup.Name.ToUpper().Trim() == ((string)cell.Value).ToUpper().Trim())
                                                        boolFound = true;
                                                }

                                                if (!boolFound)
                                                {
                                                    // The current group is stored as the WorkOccGroup
                                                    // side, which matches the WorkOccGroup filter
                                                    // LoadGrid uses for this grid. The reload flag is
                                                    // set only when Add succeeds.
                                                    groupappl.WorkOccGroup.FilterGroupKey = group;
                                                    groupappl.ApplWorkGroup.Name = (string)cell.Value;

                                                    result = groupappl.Add();
                                                    if (result.IsSuccess)
                                                    {
                                                        boolSuccessRowAdded = true;
                                                    }
                                                }
                                                else
                                                {
                                                    this.SetValidationMessage(appCtrlName, "Duplicate found.");
                                                }
                                            }
                                            else
                                            {
                                                this.SetValidationMessage(appCtrlName, "Enter an ApplicationType/WorkType group.");
                                            }
                                        }
                                        else
                                        {
                                            this.SetValidationMessage(appCtrlName, "Invalid group link.");
                                        }
                                    }
                                }
                            }
                        }

                        //Clear out the collection
                        //and reload
                        if (boolSuccessRowAdded)
                        {
                            groupapplcoll.Clear();
                            groupapplcoll.WorkOccGroup = group;
                            result += groupapplcoll.Load();
                            applGrid.Refresh(true);
                        }
                    }
                }
                else
                {
                    this.OpenMessageBox("Cannot find selected group key");
                }


            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Same delete flow as OnDeleteApplTypeGroupLink, except that each deleted key is taken as
        /// a work type Code string rather than an int key.
        /// </summary>
        public Result OnDeleteWorkTypeGroupLink()
        {
            Result result = Result.Success;
            try
            {
                IWorkTypeGroupLinkCollection groupcodecoll = (IWorkTypeGroupLinkCollection)this.CompList.GetByID(m_WorkTypeGroupLinkColl);
                if (groupcodecoll == null)
                {
                    return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                if (this.GetStateValue(m_CurrentGroupKey) != null)
                {
                    int group = (int)this.GetStateValue(m_CurrentGroupKey);

                    IWorkTypeGroupLink groupcode = (IWorkTypeGroupLink)this.NewComponent("Welririx.CDR.Use.WorkTypeGroupLink", this.CurrentUser);

                    if (groupcode != null)
                    {
                        //Get the app grid, and loop through, deleting selected rows
                        GridState workGrid = (GridState)this.GetControlValueContaining("grWorkTypeGroupLink");
                        if (workGrid == null || workGrid.DeletedKeys.Count == 0)
                        {
                            return new Result(100, ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
                        }

                        foreach (object objKey in workGrid.DeletedKeys)
                        {
                            if (result.IsSuccess)
                            {
                                groupcode = (IWorkTypeGroupLink)this.NewComponent("Welririx.CDR.Use.WorkTypeGroupLink", this.CurrentUser);
                                groupcode.FilterGroup.FilterGroupKey = group;
                                // Deleted keys of this grid are work type codes, and CastToString
                                // passes them on as text.
                                groupcode.WorkType.Code = Converter.CastToString(objKey);
                                result = groupcode.LoadByKey();

                                if (result.IsSuccess && !result.IsNoDataFound)
                                {
                                    result = groupcode.Delete();
                                    if (result.IsSuccess)
                                    {
                                        //When that's successful, we should
                                        //remove it from the arraylist also.
                                        groupcodecoll.RemoveByKey(groupcode.PrimaryKey);
                                    }
                                }
                                else if (result.IsNoDataFound)
                                {
                                    this.OpenMessageBox("Cannot load selected link");
                                }
                            }
                        }
                        //Clear out the collection
                        //and reload
                        groupcodecoll.Clear();
                        groupcodecoll.FilterGroup = group;
                        result += groupcodecoll.Load();
                        workGrid.Refresh(true);
                    }
                }
                else
                {
                    this.OpenMessageBox("Cannot find selected group key");
                }


            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Adds links for the added rows of the work type grid. Cells whose Bind ends with 'Code'
        /// must name an existing WorkType (LoadByKey) that is not already linked, compared after
        /// ToUpper and Trim. boolSuccessRowAdded is set right after Add is called, whatever Add
        /// returns, so the reload and refresh run once any row has reached Add.
        /// </summary>
        private Result AddWorkTypeGroupLinkGridRow(GridState grid)
        {
            Result result = Result.Success;
            bool boolSuccessRowAdded = false;
            try
            {
                string gridId = this.GetGridName("grWorkTypeGroupLink");
                string strCtrlName = gridId + "!gcWorkType";
                IWorkTypeGroupLinkCollection groupcodecoll = (IWorkTypeGroupLinkCollection)this.CompList.GetByID(m_WorkTypeGroupLinkColl);
                if (groupcodecoll == null)
                {
                    return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                if (this.GetStateValue(m_CurrentGroupKey) != null)
                {
                    int group = (int)this.GetStateValue(m_CurrentGroupKey);

                    IWorkTypeGroupLink groupcode = (IWorkTypeGroupLink)this.NewComponent("Welririx.CDR.Use.WorkTypeGroupLink", this.CurrentUser);

                    if (groupcode != null)
                    {
                        //Get the app grid, and loop through, adding rows for selected applications
                        GridState workGrid = (GridState)this.GetControlValueContaining("grWorkTypeGroupLink");
                        if (workGrid == null || workGrid.AddedRows.Count == 0)
                        {
                            return new Result(100, ResultSeverity.Error, "Could not find grid or grids added rows in control list");
                        }

                        foreach (GridState.GridRow row in workGrid.AddedRows)
                        {
                            if (result.IsSuccess)
                            {
                                groupcode = (IWorkTypeGroupLink)this.NewComponent("Welririx.CDR.Use.WorkTypeGroupLink", this.CurrentUser);

                                foreach (GridState.GridCell cell in row.Cells)
                                {
                                    string strBind = cell.Column.Bind;
                                    // EndsWith('Code') matches any column bound to a path ending
                                    // in Code, so every such cell in a row is treated as a work
                                    // type code.
                                    if (strBind.EndsWith("Code"))
                                    {
                                        IWorkType codetype = (IWorkType)this.NewComponent("Welririx.CDR.Use.WorkType", this.CurrentUser);
                                        codetype.Code = (string)cell.Value;
                                        result = codetype.LoadByKey();
                                        if (result.IsSuccess && !result.IsNoDataFound)
                                        {
                                            bool boolFound = false;
                                            foreach (IWorkTypeGroupLink codeGroup in groupcodecoll)
                                            {
                                                if (codeGroup.WorkType.Code.ToUpper().Trim() == ((string)cell.Value).ToUpper().Trim())
                                                    boolFound = true;
                                            }

                                            if (!boolFound)
                                            {
                                                groupcode.FilterGroup.FilterGroupKey = group;
                                                groupcode.WorkType.Code = (string)cell.Value;

                                                result = groupcode.Add();
                                                boolSuccessRowAdded = true;
                                            }
                                            else
                                            {
                                                this.SetValidationMessage(strCtrlName, "Duplicate found.");
                                            }
                                        }
                                        else
                                        {
                                            this.SetValidationMessage(strCtrlName, "Invalid work type.");
                                        }
                                    }
                                }
                            }
                        }

                        //Clear out the collection
                        //and reload
                        if (boolSuccessRowAdded)
                        {
                            groupcodecoll.Clear();
                            groupcodecoll.FilterGroup = group;
                            result += groupcodecoll.Load();
                            workGrid.Refresh(true);
                        }
                    }
                }
                else
                {
                    this.OpenMessageBox("Cannot find selected group key");
                }


            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Same delete flow as OnDeleteWorkTypeGroupLink, with each key taken as an occupancy type
        /// Code string.
        /// </summary>
        public Result OnDeleteOccupancyTypeGroupLink()
        {
            Result result = Result.Success;
            try
            {
                IOccupancyTypeGroupLinkCollection groupcodecoll = (IOccupancyTypeGroupLinkCollection)this.CompList.GetByID(m_OccupancyTypeGroupLinkColl);
                if (groupcodecoll == null)
                {
                    return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                if (this.GetStateValue(m_CurrentGroupKey) != null)
                {
                    int group = (int)this.GetStateValue(m_CurrentGroupKey);

                    IOccupancyTypeGroupLink groupcode = (IOccupancyTypeGroupLink)this.NewComponent("Welririx.CDR.Use.OccupancyTypeGroupLink", this.CurrentUser);

                    if (groupcode != null)
                    {
                        //Get the app grid, and loop through, deleting selected rows
                        GridState occupancyGrid = (GridState)this.GetControlValueContaining("grOccupancyTypeGroupLink");
                        if (occupancyGrid == null || occupancyGrid.DeletedKeys.Count == 0)
                        {
                            return new Result(100, ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
                        }

                        foreach (object objKey in occupancyGrid.DeletedKeys)
                        {
                            if (result.IsSuccess)
                            {
                                groupcode = (IOccupancyTypeGroupLink)this.NewComponent("Welririx.CDR.Use.OccupancyTypeGroupLink", this.CurrentUser);
                                groupcode.FilterGroup.FilterGroupKey = group;
                                // The occupancy type is identified by its Code, so the grid's
                                // deleted keys must be codes and not numeric keys.
                                groupcode.OccupancyType.Code = Converter.CastToString(objKey);
                                result = groupcode.LoadByKey();

                                if (result.IsSuccess && !result.IsNoDataFound)
                                {
                                    result = groupcode.Delete();
                                    if (result.IsSuccess)
                                    {
                                        //When that's successful, we should
                                        //remove it from the arraylist also.
                                        groupcodecoll.RemoveByKey(groupcode.PrimaryKey);
                                    }
                                }
                                else if (result.IsNoDataFound)
                                {
                                    this.OpenMessageBox("Cannot load selected link");
                                }
                            }
                        }
                        //Clear out the collection
                        //and reload
                        groupcodecoll.Clear();
                        groupcodecoll.FilterGroup = group;
                        result += groupcodecoll.Load();
                        occupancyGrid.Refresh(true);
                    }
                }
                else
                {
                    this.OpenMessageBox("Cannot find selected group key");
                }


            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Counterpart of AddWorkTypeGroupLinkGridRow for occupancy types. Cells ending in 'Code'
        /// must name an existing OccupancyType, duplicates are checked after ToUpper and Trim, and
        /// the reload runs once any row has reached Add.
        /// </summary>
        private Result AddOccupancyTypeGroupLinkGridRow(GridState grid)
        {
            Result result = Result.Success;
            bool boolSuccessRowAdded = false;
            try
            {
                string gridId = this.GetGridName("grOccupancyTypeGroupLink");
                string strCtrlName = gridId + "!gcOccupancyType";

                IOccupancyTypeGroupLinkCollection groupcodecoll = (IOccupancyTypeGroupLinkCollection)this.CompList.GetByID(m_OccupancyTypeGroupLinkColl);
                if (groupcodecoll == null)
                {
                    return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                if (this.GetStateValue(m_CurrentGroupKey) != null)
                {
                    int group = (int)this.GetStateValue(m_CurrentGroupKey);

                    IOccupancyTypeGroupLink groupcode = (IOccupancyTypeGroupLink)this.NewComponent("Welririx.CDR.Use.OccupancyTypeGroupLink", this.CurrentUser);

                    if (groupcode != null)
                    {
                        //Get the app grid, and loop through, adding rows for selected applications
                        GridState occupancyGrid = (GridState)this.GetControlValueContaining("grOccupancyTypeGroupLink");
                        if (occupancyGrid == null || occupancyGrid.AddedRows.Count == 0)
                        {
                            return new Result(100, ResultSeverity.Error, "Could not find grid or grids added rows in control list");
                        }

                        foreach (GridState.GridRow row in occupancyGrid.AddedRows)
                        {
                            if (result.IsSuccess)
                            {
                                groupcode = (IOccupancyTypeGroupLink)this.NewComponent("Welririx.CDR.Use.OccupancyTypeGroupLink", this.CurrentUser);

                                foreach (GridState.GridCell cell in row.Cells)
                                {
                                    string strBind = cell.Column.Bind;
                                    if (strBind.EndsWith("Code"))
                                    {
                                        IOccupancyType codetype = (IOccupancyType)this.NewComponent("Welririx.CDR.Use.OccupancyType", this.CurrentUser);
                                        codetype.Code = (string)cell.Value;

                                        result = codetype.LoadByKey();
                                        if (result.IsSuccess && !result.IsNoDataFound)
                                        {
                                            bool boolFound = false;
                                            foreach (IOccupancyTypeGroupLink codeGroup in groupcodecoll)
                                            {
                                                // Compares against links already loaded for this
                                                // group; new rows in the same pass are not seen
                                                // until the reload.
                                                if (codeGroup.OccupancyType.Code.ToUpper().Trim() == ((string)cell.Value).ToUpper().Trim())
                                                    boolFound = true;
                                            }

                                            if (!boolFound)
                                            {
                                                groupcode.FilterGroup.FilterGroupKey = group;
                                                groupcode.OccupancyType.Code = (string)cell.Value;

                                                result = groupcode.Add();
                                                boolSuccessRowAdded = true;
                                            }
                                            else
                                            {
                                                this.SetValidationMessage(strCtrlName, "Duplicate found.");
                                            }
                                        }
                                        else
                                        {
                                            this.SetValidationMessage(strCtrlName, "Invalid occupancy type.");
                                        }
                                    }
                                }
                            }
                        }

                        //Clear out the collection
                        //and reload
                        if (boolSuccessRowAdded)
                        {
                            groupcodecoll.Clear();
                            groupcodecoll.FilterGroup = group;
                            result += groupcodecoll.Load();
                            occupancyGrid.Refresh(true);
                        }
                    }
                }
                else
                {
                    this.OpenMessageBox("Cannot find selected group key");
                }


            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return result;
        }
        /// <summary>
        /// Records the raising control and opens the inspection type popup, passing true and 1 as
        /// they stand. The close is routed to OnInspectionTypePopupClosed.
        /// </summary>
        public Result OnInspectionTypePopup()
        {
            Result result = Result.Success;
            this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;
            
            result = this.CallChildApplet("Welririx.CDR.Use.UseInspectionTypePopupApplet",
                                          new EventDelegate(this.OnInspectionTypePopupClosed), true, 1);
            return result;
        }

        /// <summary>
        /// When the popup returns a GridState with selected rows, those rows become links directly
        /// through AddInspectionTypeGroupLinkGridRow. With no selection nothing changes.
        /// </summary>
        public Result OnInspectionTypePopupClosed(params object[] info)
        {
            Result result = Result.Success;

            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                GridState grid = (GridState)info[0];

                if (grid.SelectedRows.Count > 0)
                {
                    result = this.AddInspectionTypeGroupLinkGridRow(grid);
                }
            }

            return result;
        }

        /// <summary>
        /// Same delete flow as OnDeleteApplTypeGroupLink, with each deleted key converted to an int
        /// InspectionTypeKey.
        /// </summary>
        public Result OnDeleteInspectionTypeGroupLink()
        {
            Result result = Result.Success;
            try
            {
                IInspectionTypeGroupLinkCollection groupinscoll = (IInspectionTypeGroupLinkCollection)this.CompList.GetByID(m_InspectionTypeGroupLinkColl);
                if (groupinscoll == null)
                {
                    return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                if (this.GetStateValue(m_CurrentGroupKey) != null)
                {
                    int group = (int)this.GetStateValue(m_CurrentGroupKey);

                    IInspectionTypeGroupLink groupins = (IInspectionTypeGroupLink)this.NewComponent("Welririx.CDR.Use.InspectionTypeGroupLink", this.CurrentUser);

                    if (groupins != null)
                    {
                        //Get the app grid, and loop through, deleting selected rows
                        GridState insGrid = (GridState)this.GetControlValueContaining("grInspectionTypeGroupLink");
                        if (insGrid == null || insGrid.DeletedKeys.Count == 0)
                        {
                            return new Result(100, ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
                        }
                        foreach (object objKey in insGrid.DeletedKeys)
                        {
                            if (result.IsSuccess)
                            {
                                groupins = (IInspectionTypeGroupLink)this.NewComponent("Welririx.CDR.Use.InspectionTypeGroupLink", this.CurrentUser);
                                groupins.FilterGroup.FilterGroupKey = group;
                                // Inspection types are matched by integer key, whereas inspection
                                // results are deleted by Code.
                                groupins.InspectionType.InspectionTypeKey = Converter.CastToInt(objKey);
                                result = groupins.LoadByKey();

                                if (result.IsSuccess && !result.IsNoDataFound)
                                {
                                    result = groupins.Delete();
                                    if (result.IsSuccess)
                                    {
                                        //When that's successful, we should
                                        //remove it from the arraylist also.
                                        groupinscoll.RemoveByKey(groupins.PrimaryKey);
                                    }
                                }
                                else if (result.IsNoDataFound)
                                {
                                    this.OpenMessageBox("Cannot load selected link");
                                }
                            }
                        }
                        //Clear out the collection
                        //and reload
                        groupinscoll.Clear();
                        groupinscoll.FilterGroup = group;
                        result += groupinscoll.Load();
                        insGrid.Refresh(true);
                    }
                }
                else
                {
                    this.OpenMessageBox("Cannot find selected group key");
                }
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Adds links for the SelectedRows of the grid passed in, which is the popup's result when
        /// called from OnInspectionTypePopupClosed. The page grid is fetched only so it can be
        /// refreshed. Each cell bound to a path ending in 'InspectionTypeKey' is converted to int
        /// and checked to exist. Messages go to a message box, not to a column validation message.
        /// </summary>
        private Result AddInspectionTypeGroupLinkGridRow(GridState grid)
        {
            Result result = Result.Success;
            
            try
            {
                string gridId = this.GetGridName("grInspectionTypeGroupLink");

                IInspectionTypeGroupLinkCollection groupinscoll = (IInspectionTypeGroupLinkCollection)this.CompList.GetByID(m_InspectionTypeGroupLinkColl);
                if (groupinscoll == null)
                {
                    return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                if (this.GetStateValue(m_CurrentGroupKey) != null)
                {
                    int group = (int)this.GetStateValue(m_CurrentGroupKey);

                    IInspectionTypeGroupLink groupins = (IInspectionTypeGroupLink)this.NewComponent("Welririx.CDR.Use.InspectionTypeGroupLink", this.CurrentUser);

                    if (groupins != null)
                    {
                        //Get the app grid, and loop through, adding rows for selected applications
                        GridState insGrid = (GridState)this.GetControlValueContaining("grInspectionTypeGroupLink");
                        // Only a missing page grid stops the method. An empty selection adds
                        // nothing, and the collection is still reloaded and the grid refreshed.
                        if (insGrid == null)
                        {
                            return new Result(100, ResultSeverity.Error, "Could not find grid");
                        }

                        // Rows are processed only while result stays a success, the same rule as
                        // the other add handlers.
                        foreach (GridState.GridRow row in grid.SelectedRows)
                        {
                            if (result.IsSuccess)
                            {
                                groupins = (IInspectionTypeGroupLink)this.NewComponent("Welririx.CDR.Use.InspectionTypeGroupLink", this.CurrentUser);

                                foreach (GridState.GridCell cell in row.Cells)
                                {
                                    string strBind = cell.Column.Bind;
                                    if (strBind.EndsWith("InspectionTypeKey"))
                                    {
                                        IInspectionType instype = (IInspectionType)this.NewComponent("Welririx.CDR.Use.InspectionType", this.CurrentUser);
                                        instype.InspectionTypeKey = Converter.CastToInt(cell.Value);
                                        result = instype.LoadByKey();
                                        if (result.IsSuccess && !result.IsNoDataFound)
                                        {
                                            bool boolFound = false;
                                            foreach (IInspectionTypeGroupLink instypeGroup in groupinscoll)
                                            {
                                                // Duplicates are compared by integer key, so no case
                                                // or trimming step applies here.
                                                if (instypeGroup.InspectionType.InspectionTypeKey == instype.InspectionTypeKey)
                                                    boolFound = true;
                                            }

                                            if (!boolFound)
                                            {
                                                groupins.FilterGroup.FilterGroupKey = group;
                                                groupins.InspectionType.InspectionTypeKey = instype.InspectionTypeKey;

                                                result = groupins.Add();
                                            }
                                            else
                                            {
                                                this.OpenMessageBox("Duplicate found.");
                                            }
                                        }
                                        else
                                        {
                                            this.OpenMessageBox("Invalid Inspection type.");
                                        }
                                    }
                                }
                            }
                        }

                        //Clear out the inspectiontype collection
                        //and reload
                        groupinscoll.Clear();
                        // No flag guards this rebuild, so it runs even when no link was added.
                        groupinscoll.FilterGroup = group;
                        result += groupinscoll.Load();
                        insGrid.Refresh(true);
                    }
                }
                else
                {
                    this.OpenMessageBox("Cannot find selected group key");
                }
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Same delete flow as OnDeleteApplTypeGroupLink, with each deleted key taken as an
        /// InspectionResult Code string.
        /// </summary>
        public Result OnDeleteInspectionResultGroupLink()
        {
            Result result = Result.Success;
            try
            {
                IInspectionResultGroupLinkCollection groupcodecoll = (IInspectionResultGroupLinkCollection)this.CompList.GetByID(m_InspectionResultGroupLinkColl);
                if (groupcodecoll == null)
                {
                    return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                if (this.GetStateValue(m_CurrentGroupKey) != null)
                {
                    int group = (int)this.GetStateValue(m_CurrentGroupKey);

                    IInspectionResultGroupLink groupcode = (IInspectionResultGroupLink)this.NewComponent("Welririx.CDR.Use.InspectionResultGroupLink", this.CurrentUser);

                    if (groupcode != null)
                    {
                        //Get the app grid, and loop through, deleting selected rows
                        GridState inspectionGrid = (GridState)this.GetControlValueContaining("grInspectionResultGroupLink");
                        if (inspectionGrid == null || inspectionGrid.DeletedKeys.Count == 0)
                        {
                            return new Result(100, ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
                        }

                        foreach (object objKey in inspectionGrid.DeletedKeys)
                        {
                            if (result.IsSuccess)
                            {
                                groupcode = (IInspectionResultGroupLink)this.NewComponent("Welririx.CDR.Use.InspectionResultGroupLink", this.CurrentUser);
                                groupcode.FilterGroup.FilterGroupKey = group;
                                // The key goes in as a code string; LoadByKey then finds the link
                                // by the group key and this code.
                                groupcode.InspectionResult.Code = Converter.CastToString(objKey);
                                result = groupcode.LoadByKey();

                                if (result.IsSuccess && !result.IsNoDataFound)
                                {
                                    result = groupcode.Delete();
                                    if (result.IsSuccess)
                                    {
                                        //When that's successful, we should
                                        //remove it from the arraylist also.
                                        groupcodecoll.RemoveByKey(groupcode.PrimaryKey);
                                    }
                                }
                                else if (result.IsNoDataFound)
                                {
                                    this.OpenMessageBox("Cannot load selected link");
                                }
                            }
                        }
                        //Clear out the collection
                        //and reload
                        groupcodecoll.Clear();
                        groupcodecoll.FilterGroup = group;
                        result += groupcodecoll.Load();
                        inspectionGrid.Refresh(true);
                    }
                }
                else
                {
                    this.OpenMessageBox("Cannot find selected group key");
                }


            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Counterpart of AddWorkTypeGroupLinkGridRow for inspection results. Cells whose Bind ends
        /// with 'Result.Code' must name an existing InspectionResult not already linked, compared
        /// after ToUpper and Trim. The flag is set right after Add, so the reload runs once any row
        /// has reached Add. Messages go to the grid's '!gcInspectionResult' control.
        /// </summary>
        private Result AddInspectionResultGroupLinkGridRow(GridState grid)
        {
            Result result = Result.Success;
            bool boolSuccessRowAdded = false;
            
            try
            {
                string gridId = this.GetGridName("grInspectionResultGroupLink");
                string strCtrlName = gridId + "!gcInspectionResult";

                IInspectionResultGroupLinkCollection groupinscoll = (IInspectionResultGroupLinkCollection)this.CompList.GetByID(m_InspectionResultGroupLinkColl);
                if (groupinscoll == null)
                {
                    return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                if (this.GetStateValue(m_CurrentGroupKey) != null)
                {
                    int group = (int)this.GetStateValue(m_CurrentGroupKey);

                    IInspectionResultGroupLink groupins = (IInspectionResultGroupLink)this.NewComponent("Welririx.CDR.Use.InspectionResultGroupLink", this.CurrentUser);

                    if (groupins != null)
                    {
                        //Get the app grid, and loop through, adding rows for selected applications
                        GridState inspectionGrid = (GridState)this.GetControlValueContaining("grInspectionResultGroupLink");
                        if (inspectionGrid == null || inspectionGrid.AddedRows.Count == 0)
                        {
                            return new Result(100, ResultSeverity.Error, "Could not find grid or grids added rows in control list");
                        }

                        foreach (GridState.GridRow row in inspectionGrid.AddedRows)
                        {
                            if (result.IsSuccess)
                            {
                                groupins = (IInspectionResultGroupLink)this.NewComponent("Welririx.CDR.Use.InspectionResultGroupLink", this.CurrentUser);

                                foreach (GridState.GridCell cell in row.Cells)
                                {
                                    string strBind = cell.Column.Bind;
                                    // The suffix 'Result.Code' is tested against this grid's own
                                    // columns. The review result handler tests the same suffix on
                                    // its own grid.
                                    if (strBind.EndsWith("Result.Code"))
                                    {
                                        IInspectionResult instype = (IInspectionResult)this.NewComponent("Welririx.CDR.Use.InspectionResult", this.CurrentUser);
                                        instype.Code = (string)cell.Value;
                                        result = instype.LoadByKey();
                                        if (result.IsSuccess && !result.IsNoDataFound)
                                        {
                                            bool boolFound = false;
                                            foreach (IInspectionResultGroupLink instypeGroup in groupinscoll)
                                            {
                                                // 'x ' and 'X' count as the same code once both are
                                                // upper-cased and trimmed.
                                                if (instypeGroup.InspectionResult.Code.ToUpper().Trim() == ((string)cell.Value).ToUpper().Trim())
                                                    boolFound = true;
                                            }

                                            if (!boolFound)
                                            {
                                                groupins.FilterGroup.FilterGroupKey = group;
                                                groupins.InspectionResult.Code = (string)cell.Value;

                                                result = groupins.Add();
                                                boolSuccessRowAdded = true;
                                            }
                                            else
                                            {
                                                this.SetValidationMessage(strCtrlName, "Duplicate found.");
                                            }
                                        }
                                        else
                                        {
                                            this.SetValidationMessage(strCtrlName, "Invalid inspection result.");
                                        }
                                    }
                                }
                            }
                        }

                        //Clear out the collection
                        //and reload
                        if (boolSuccessRowAdded)
                        {
                            groupinscoll.Clear();
                            groupinscoll.FilterGroup = group;
                            result += groupinscoll.Load();
                            inspectionGrid.Refresh(true);
                        }
                    }
                }
                else
                {
                    this.OpenMessageBox("Cannot find selected group key");
                }
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Review counterpart of OnInspectionTypePopup. It records the raising control and opens
        /// the review type popup, passing true and 1 as they stand.
        /// </summary>
        public Result OnReviewTypePopup()
        {
            Result result = Result.Success;
            this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;
            
            result = this.CallChildApplet("Welririx.CDR.Use.UseReviewTypePopupApplet",
                                          new EventDelegate(this.OnReviewTypePopupClosed), true, 1);
            return result;
        }

        /// <summary>
        /// Adds the popup's selected rows as review type links. A close without a GridState or
        /// without selected rows changes nothing.
        /// </summary>
        public Result OnReviewTypePopupClosed(params object[] info)
        {
            Result result = Result.Success;

            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                GridState grid = (GridState)info[0];
                
                if (grid.SelectedRows.Count > 0)
                {
                    result = this.AddReviewTypeGroupLinkGridRow(grid);
                }
            }
                                          
            return result;
        }

        /// <summary>
        /// Same delete flow as OnDeleteApplTypeGroupLink, with each deleted key converted to an int
        /// ReviewTypeKey.
        /// </summary>
        public Result OnDeleteReviewTypeGroupLink()
        {
            Result result = Result.Success;
            try
            {
                IReviewTypeGroupLinkCollection groupcollrev = (IReviewTypeGroupLinkCollection)this.CompList.GetByID(m_ReviewTypeGroupLinkColl);
                if (groupcollrev == null)
                {
                    return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                if (this.GetStateValue(m_CurrentGroupKey) != null)
                {
                    int group = (int)this.GetStateValue(m_CurrentGroupKey);

                    // The variable named groupcodecoll holds a single link component here, while
                    // groupcollrev is the collection.
                    IReviewTypeGroupLink groupcodecoll = (IReviewTypeGroupLink)this.NewComponent("Welririx.CDR.Use.ReviewTypeGroupLink", this.CurrentUser);

                    if (groupcodecoll != null)
                    {
                        //Get the app grid, and loop through, deleting selected rows
                        GridState reviewGrid = (GridState)this.GetControlValueContaining("grReviewTypeGroupLink");
                        if (reviewGrid == null || reviewGrid.DeletedKeys.Count == 0)
                        {
                            return new Result(100, ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
                        }

                        foreach (object objKey in reviewGrid.DeletedKeys)
                        {
                            if (result.IsSuccess)
                            {
                                groupcodecoll = (IReviewTypeGroupLink)this.NewComponent("Welririx.CDR.Use.ReviewTypeGroupLink", this.CurrentUser);
                                groupcodecoll.FilterGroup.FilterGroupKey = group;
                                groupcodecoll.ReviewType.ReviewTypeKey = Converter.CastToInt(objKey);
                                result = groupcodecoll.LoadByKey();

                                if (result.IsSuccess && !result.IsNoDataFound)
                                {
                                    result = groupcodecoll.Delete();
                                    if (result.IsSuccess)
                                    {
                                        //When that's successful, we should
                                        //remove it from the arraylist also.
                                        groupcollrev.RemoveByKey(groupcodecoll.PrimaryKey);
                                    }
                                }
                                else if (result.IsNoDataFound)
                                {
                                    this.OpenMessageBox("Cannot load selected link");
                                }
                            }
                        }
                        //Clear out the collection
                        //and reload
                        groupcollrev.Clear();
                        groupcollrev.FilterGroup = group;
                        result += groupcollrev.Load();
                        reviewGrid.Refresh(true);
                    }
                }
                else
                {
                    this.OpenMessageBox("Cannot find selected group key");
                }


            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Review counterpart of AddInspectionTypeGroupLinkGridRow. It adds links for the
        /// SelectedRows of the passed grid, checks each 'ReviewTypeKey' cell by integer key,
        /// reports problems in a message box, and always reloads the collection and refreshes the
        /// page grid once the grid is found.
        /// </summary>
        private Result AddReviewTypeGroupLinkGridRow(GridState grid)
        {
            Result result = Result.Success;
            
            try
            {
                string gridId = this.GetGridName("grReviewTypeGroupLink");

                IReviewTypeGroupLinkCollection groupcoll = (IReviewTypeGroupLinkCollection)this.CompList.GetByID(m_ReviewTypeGroupLinkColl);
                if (groupcoll == null)
                {
                    return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                if (this.GetStateValue(m_CurrentGroupKey) != null)
                {
                    int group = (int)this.GetStateValue(m_CurrentGroupKey);

                    IReviewTypeGroupLink groupcode = (IReviewTypeGroupLink)this.NewComponent("Welririx.CDR.Use.ReviewTypeGroupLink", this.CurrentUser);

                    if (groupcode != null)
                    {
                        //Get the app grid, and loop through, adding rows for selected applications
                        GridState reviewGrid = (GridState)this.GetControlValueContaining("grReviewTypeGroupLink");
                        if (reviewGrid == null)
                        {
                            return new Result(100, ResultSeverity.Error, "Could not find grid");
                        }

                        // The rows come from the popup's grid, not from the page grid fetched
                        // above.
                        foreach (GridState.GridRow row in grid.SelectedRows)
                        {
                            if (result.IsSuccess)
                            {
                                groupcode = (IReviewTypeGroupLink)this.NewComponent("Welririx.CDR.Use.ReviewTypeGroupLink", this.CurrentUser);

                                foreach (GridState.GridCell cell in row.Cells)
                                {
                                    string strBind = cell.Column.Bind;
                                    if (strBind.EndsWith("ReviewTypeKey"))
                                    {
                                        IReviewType codetype = (IReviewType)this.NewComponent("Welririx.CDR.Use.ReviewType", this.CurrentUser);
                                        codetype.ReviewTypeKey = Converter.CastToInt(cell.Value);
                                        result = codetype.LoadByKey();
                                        if (result.IsSuccess && !result.IsNoDataFound)
                                        {
                                            bool boolFound = false;
                                            foreach (IReviewTypeGroupLink codeGroup in groupcoll)
                                            {
                                                // Duplicates are found by equal ReviewTypeKey among
                                                // the links already loaded.
                                                if (codeGroup.ReviewType.ReviewTypeKey == codetype.ReviewTypeKey)
                                                    boolFound = true;
                                            }

                                            if (!boolFound)
                                            {
                                                groupcode.FilterGroup.FilterGroupKey = group;
                                                groupcode.ReviewType.ReviewTypeKey = codetype.ReviewTypeKey;

                                                result = groupcode.Add();
                                            }
                                            else
                                            {
                                                this.OpenMessageBox("Duplicate found.");
                                            }
                                        }
                                        else
                                        {
                                            this.OpenMessageBox("Invalid review type.");
                                        }
                                    }
                                }
                            }
                        }

                        //Clear out the collection
                        //and reload
                        groupcoll.Clear();
                        groupcoll.FilterGroup = group;
                        result += groupcoll.Load();
                        reviewGrid.Refresh(true);
                    }
                }
                else
                {
                    this.OpenMessageBox("Cannot find selected group key");
                }
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Same delete flow as OnDeleteApplTypeGroupLink, with each deleted key taken as a
        /// ReviewResult Code string.
        /// </summary>
        public Result OnDeleteReviewResultGroupLink()
        {
            Result result = Result.Success;
            try
            {
                IReviewResultGroupLinkCollection groupcodecoll = (IReviewResultGroupLinkCollection)this.CompList.GetByID(m_ReviewResultGroupLinkColl);
                if (groupcodecoll == null)
                {
                    return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                if (this.GetStateValue(m_CurrentGroupKey) != null)
                {
                    int group = (int)this.GetStateValue(m_CurrentGroupKey);

                    IReviewResultGroupLink groupcode = (IReviewResultGroupLink)this.NewComponent("Welririx.CDR.Use.ReviewResultGroupLink", this.CurrentUser);

                    if (groupcode != null)
                    {
                        //Get the app grid, and loop through, deleting selected rows
                        GridState reviewGrid = (GridState)this.GetControlValueContaining("grReviewResultGroupLink");
                        if (reviewGrid == null || reviewGrid.DeletedKeys.Count == 0)
                        {
                            return new Result(100, ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
                        }

                        foreach (object objKey in reviewGrid.DeletedKeys)
                        {
                            if (result.IsSuccess)
                            {
                                groupcode = (IReviewResultGroupLink)this.NewComponent("Welririx.CDR.Use.ReviewResultGroupLink", this.CurrentUser);
                                groupcode.FilterGroup.FilterGroupKey = group;
                                // Deleted keys of this grid are review result codes, passed on as
                                // text.
                                groupcode.ReviewResult.Code = Converter.CastToString(objKey);
                                result = groupcode.LoadByKey();

                                if (result.IsSuccess && !result.IsNoDataFound)
                                {
                                    result = groupcode.Delete();
                                    if (result.IsSuccess)
                                    {
                                        //When that's successful, we should
                                        //remove it from the arraylist also.
                                        groupcodecoll.RemoveByKey(groupcode.PrimaryKey);
                                    }
                                }
                                else if (result.IsNoDataFound)
                                {
                                    this.OpenMessageBox("Cannot load selected link");
                                }
                            }
                        }
                        //Clear out the collection
                        //and reload
                        groupcodecoll.Clear();
                        groupcodecoll.FilterGroup = group;
                        result += groupcodecoll.Load();
                        reviewGrid.Refresh(true);
                    }
                }
                else
                {
                    this.OpenMessageBox("Cannot find selected group key");
                }


            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Counterpart of AddInspectionResultGroupLinkGridRow for review results. Cells ending in
        /// 'Result.Code' must name an existing ReviewResult not already linked, compared after
        /// ToUpper and Trim. Messages go to '!gcReviewResult', and the reload runs once any row has
        /// reached Add.
        /// </summary>
        private Result AddReviewResultGroupLinkGridRow(GridState grid)
        {
            Result result = Result.Success;
            bool boolSuccessRowAdded = false;

            try
            {
                string gridId = this.GetGridName("grReviewResultGroupLink");
                string strCtrlName =  gridId + "!gcReviewResult";

                IReviewResultGroupLinkCollection groupcodecoll = (IReviewResultGroupLinkCollection)this.CompList.GetByID(m_ReviewResultGroupLinkColl);
                if (groupcodecoll == null)
                {
                    return new Result(100, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }

                if (this.GetStateValue(m_CurrentGroupKey) != null)
                {
                    int group = (int)this.GetStateValue(m_CurrentGroupKey);

                    IReviewResultGroupLink groupcode = (IReviewResultGroupLink)this.NewComponent("Welririx.CDR.Use.ReviewResultGroupLink", this.CurrentUser);

                    if (groupcode != null)
                    {
                        //Get the app grid, and loop through, adding rows for selected applications
                        GridState reviewGrid = (GridState)this.GetControlValueContaining("grReviewResultGroupLink");
                        if (reviewGrid == null || reviewGrid.AddedRows.Count == 0)
                        {
                            return new Result(100, ResultSeverity.Error, "Could not find grid or grids added rows in control list");
                        }

                        foreach (GridState.GridRow row in reviewGrid.AddedRows)
                        {
                            if (result.IsSuccess)
                            {
                                groupcode = (IReviewResultGroupLink)this.NewComponent("Welririx.CDR.Use.ReviewResultGroupLink", this.CurrentUser);

                                foreach (GridState.GridCell cell in row.Cells)
                                {
                                    string strBind = cell.Column.Bind;
                                    // Only cells bound to a path ending in 'Result.Code' are read;
                                    // other cells in the row are ignored.
                                    if (strBind.EndsWith("Result.Code"))
                                    {
                                        IReviewResult revtype = (IReviewResult)this.NewComponent("Welririx.CDR.Use.ReviewResult", this.CurrentUser);
                                        revtype.Code = (string)cell.Value;
                                        result = revtype.LoadByKey();
                                        if (result.IsSuccess && !result.IsNoDataFound)
                                        {
                                            bool boolFound = false;
                                            foreach (IReviewResultGroupLink revGroup in groupcodecoll)
                                            {
                                                // Each existing link is compared after upper-casing
                                                // and trimming, so 'abc ' and 'ABC' are the same
                                                // code.
                                                if (revGroup.ReviewResult.Code.ToUpper().Trim() == ((string)cell.Value).ToUpper().Trim())
                                                    boolFound = true;
                                            }

                                            if (!boolFound)
                                            {
                                                groupcode.FilterGroup.FilterGroupKey = group;
                                                groupcode.ReviewResult.Code = (string)cell.Value;

                                                result = groupcode.Add();
                                                boolSuccessRowAdded = true;
                                            }
                                            else
                                            {
                                                this.SetValidationMessage(strCtrlName, "Duplicate found.");
                                            }
                                        }
                                        else
                                        {
                                            this.SetValidationMessage(strCtrlName, "Invalid review result.");
                                        }
                                    }
                                }
                            }
                        }

                        //Clear out the collection
                        //and reload
                        if (boolSuccessRowAdded)
                        {
                            groupcodecoll.Clear();
                            groupcodecoll.FilterGroup = group;
                            result += groupcodecoll.Load();
                            reviewGrid.Refresh(true);
                        }
                    }
                }
                else
                {
                    this.OpenMessageBox("Cannot find selected group key");
                }
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }
            return result;
        }

		// Force the applet to go back to the basepage.
		private void CloseGrid()
		{
			// Clears CurrentGroupKey first, so the add and delete handlers report 'Cannot find
			// selected group key' until LoadGrid stores a new key. SwapView with null then empties
			// uccFilterCodeType. A ResultException from either call is ignored, while other
			// exceptions reach the caller.
			try
			{
				this.ClearStateValue(m_CurrentGroupKey);
				this.SwapView("uccFilterCodeType", null);
			}
			catch(ResultException)
			{
				// Nothing to worry.
			}
		}

		/// <summary>
		/// Lists the groups of one type under a CAT_ root, ordered by Name, with Delete and Modify
		/// commands on each group node. It returns the Load result. When no data is found, the root
		/// is marked with CmdNoMoreTreeNodes. Exceptions are shown in the error box.
		/// </summary>
		private Result LoadCategoryNode(string nodeId)
		{
			Result result = Result.Success;

			// Queued before any child is added. LoadChildren calls this again after each create,
			// modify or delete, so the reset always comes ahead of the new children.
			this.Page.AddCommand(new CmdResetNode(m_treeId, nodeId));

			try
			{
				IFilterGroupCollection groupColl = (IFilterGroupCollection)this.NewComponent("Welririx.CDR.Use.FilterGroupCollection" ,this.CurrentUser);
				DBOperativeCollection mainOps = new DBOperativeCollection();

				if (groupColl != null)
				{
					// Drops the 4-character 'CAT_' prefix. Example: 'CAT_AWRoot' gives 'AWRoot',
					// which upper-cased is 'AWROOT', which selects the AW filter and the id suffix
					// '¯AW'.
					string catNodeId = nodeId.Substring(4, nodeId.Length - 4);
					string nodeNo = "";
					// ToUpper makes the match case-insensitive. An id matching none of the four
					// adds no type filter and no suffix.
					switch (catNodeId.ToUpper())
					{
						case "AWROOT":
							nodeNo = "¯AW";
                            mainOps.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.GroupType", ComparisonOperator.Equals, CDRFilterCodeGroupType.AW));
							break;
						case "WOROOT":
							nodeNo = "¯WO";
                            mainOps.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.GroupType", ComparisonOperator.Equals, CDRFilterCodeGroupType.WO));
							break;
						case "RRROOT":
							nodeNo = "¯RR";
                            mainOps.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.GroupType", ComparisonOperator.Equals, CDRFilterCodeGroupType.RR));
							break;
						case "IRROOT":
							nodeNo = "¯IR";
                            mainOps.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.GroupType", ComparisonOperator.Equals, CDRFilterCodeGroupType.IR));
							break;
					}

					DBOperativeCollection ordOps = new DBOperativeCollection();
					// ordOps names FilterGroup.Name with no comparison and goes to Load as its
					// third argument, separate from the filter list.
					ordOps.Add(new IDOperativeByCommonID("CDR.Use", "FilterGroup.Name"));

					result = groupColl.Load(null, mainOps, ordOps);
					if (result.IsSuccess && !result.IsNoDataFound)
					{
						foreach (IFilterGroup group in groupColl)
						{
							string strName = group.Name;
							if (group.ShowAllCode)
							{
								strName = strName + " (ALL)";
							}

							// The id keeps the raw name, because LoadGroupNode, OnModifyGroup and
							// OnConfirmDeleteGroup read it back from between 'GROUP_' and '¯'.
							// Example: group 'Main' under AW becomes 'GROUP_Main¯AW', labelled
							// 'Main (ALL)' when ShowAllCode is set.
							TreeNodeWeb groupNode = new TreeNodeWeb("GROUP_" + group.Name + nodeNo, strName);
							groupNode.IconUrl = "page";
							MenuCommand delcmd = new MenuCommand("Delete " + group.Name, "OnDeleteGroup");
							groupNode.ContextMenu.Add(delcmd);
							MenuCommand editCmd = new MenuCommand("Modify " + group.Name, "OnModifyGroup");
							groupNode.ContextMenu.Add(editCmd);

							// Each group node is added under the root with a trailing true; its
							// leaves come later from LoadGroupNode when it is expanded.
							this.Page.AddCommand(new CmdAddTreeNode(m_treeId, nodeId, groupNode, true));
						}
					}
                    else if (groupColl.Count <= 0)
					{
						// Reached when no data is found and also when a failed load left the
						// collection empty. In either case the root is marked with no children.
						this.Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, nodeId));
					}
				}
			}
			catch (Exception ex)
			{
				this.OpenErrorBox(ex);
			}

			return result;
		}


        // Gets the name of the grid (full path, not just name given) that contains the sName, this is grid-specific
        private string GetGridName(string sName)
        {
            // Returns the first control-value key, in the dictionary's enumeration order, that
            // ends with sName, or an empty string when no key does. Example: for
            // 'grWorkTypeGroupLink', a key 'x!grWorkTypeGroupLink' matches and is returned whole.
            string sGridName = "";
            string sCurrent = "";
            System.Collections.IDictionaryEnumerator theEnum = this.VContext.ControlValues.GetEnumerator();
            if (theEnum != null)
            {
                while (theEnum.MoveNext())
                {
                    sCurrent = theEnum.Key.ToString();
                    if (sCurrent.EndsWith(sName))
                    {
                        sGridName = sCurrent;
                        break;
                    }
                }
            }
            return sGridName;
        }

		//Load the children of a group node
		private Result LoadGroupNode(string nodeId)
		{
			// Adds the two fixed leaf nodes of a GROUP_ node, chosen by its '¯' suffix, and marks
			// each leaf with CmdNoMoreTreeNodes. Example: 'GROUP_Main¯WO' gets
			// 'CODE_Main¯WorkTypeWO' and 'CODE_Main¯OccupancyTypeWO'. A suffix outside the four
			// adds nothing after the reset.
			Result result = Result.Success;

			this.Page.AddCommand(new CmdResetNode(m_treeId, nodeId));
			// Despite its name this holds the group's name, cut from between 'GROUP_' (6
			// characters) and '¯'. It is taken outside the try, so an id without '¯' throws to the
			// caller.
			string currentGroupKey = nodeId.Substring(6,nodeId.IndexOf("¯") - 6);

			try 
            {
                if (nodeId.EndsWith("¯AW")) 
			    {
			        // The part after '¯' must stay in step with the EndsWith tests in LoadGrid,
			        // which choose the collection and the grid from it.
			        TreeNodeWeb nodeAppType = new TreeNodeWeb("CODE_" + currentGroupKey + "¯ApplicationTypeAW", "Application Type");
			        nodeAppType.IconUrl = "none";
			        this.Page.AddCommand(new CmdAddTreeNode(m_treeId, nodeId, nodeAppType, true));
                    this.Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, nodeAppType.NodeId));

			        TreeNodeWeb nodeWorkType = new TreeNodeWeb("CODE_" + currentGroupKey + "¯WorkTypeAW", "Work Type");
                    nodeWorkType.IconUrl = "none";
			        this.Page.AddCommand(new CmdAddTreeNode(m_treeId, nodeId, nodeWorkType, true));
                    this.Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, nodeWorkType.NodeId));
			    } 
                else if (nodeId.EndsWith("¯WO")) 
			    {
			        // This leaf feeds the ApplWork grid, where the WO group is the WorkOccGroup
			        // side of each link.
			        TreeNodeWeb nodeWorkType = new TreeNodeWeb("CODE_" + currentGroupKey + "¯WorkTypeWO", "Work Group");
                    nodeWorkType.IconUrl = "none";
			        this.Page.AddCommand(new CmdAddTreeNode(m_treeId, nodeId, nodeWorkType, true));
                    this.Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, nodeWorkType.NodeId));

			        TreeNodeWeb nodeOccupancy = new TreeNodeWeb("CODE_" + currentGroupKey + "¯OccupancyTypeWO", "Occupancy Type");
                    nodeOccupancy.IconUrl = "none";
			        this.Page.AddCommand(new CmdAddTreeNode(m_treeId, nodeId, nodeOccupancy, true));
                    this.Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, nodeOccupancy.NodeId));
			    }
                else if (nodeId.EndsWith("¯IR")) 
			    {
			        TreeNodeWeb nodeInspectionType = new TreeNodeWeb("CODE_" + currentGroupKey + "¯InspectionTypeIR", "Inspection Type");
                    nodeInspectionType.IconUrl = "none";
			        this.Page.AddCommand(new CmdAddTreeNode(m_treeId, nodeId, nodeInspectionType, true));
                    this.Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, nodeInspectionType.NodeId));

			        TreeNodeWeb nodeInspectionResult = new TreeNodeWeb("CODE_" + currentGroupKey + "¯ResultIR", "Result");
                    nodeInspectionResult.IconUrl = "none";
			        this.Page.AddCommand(new CmdAddTreeNode(m_treeId, nodeId, nodeInspectionResult, true));
                    this.Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, nodeInspectionResult.NodeId));
			    }
                else if (nodeId.EndsWith("¯RR")) 
			    {
			        TreeNodeWeb nodeReviewType = new TreeNodeWeb("CODE_" + currentGroupKey + "¯ReviewTypeRR", "Review Type");
                    nodeReviewType.IconUrl = "none";
			        this.Page.AddCommand(new CmdAddTreeNode(m_treeId, nodeId, nodeReviewType, true));
                    this.Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, nodeReviewType.NodeId));

			        TreeNodeWeb nodeReviewResult = new TreeNodeWeb("CODE_" + currentGroupKey + "¯ResultRR", "Result");
                    nodeReviewResult.IconUrl = "none";
			        this.Page.AddCommand(new CmdAddTreeNode(m_treeId, nodeId, nodeReviewResult, true));
                    this.Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, nodeReviewResult.NodeId));
			    }  
        	}
			catch (Exception ex)
			{
				this.OpenErrorBox(ex);
			}

			return result;
		}

    }
}
