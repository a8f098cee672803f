namespace Welririx.CDR.Use
{
	using System;
	using System.Xml.Serialization; 
	using System.Collections;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.AccessControl;
	using CDRCommon;
	using CDRCommonApplet;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls; 
	using Welririx.UI.Web.Events;
	
	/// <summary>
	/// Welririx.CDR.Use.UseProcessManagerApplet
	/// </summary>	
	public partial class UseProcessManagerApplet : CDRProcessManagerAppletBase 
	{
		/// <summary>
		/// Displays the grid for the selected tree node
		/// </summary>
		public void DisplayNodeGrid()
		{
			Result result = Result.Success;
			bool Success = false;

			try
			{
				TreeSelectionState teeNodeState = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				if (teeNodeState == null)
				{
					return;
				}
				string nodeToBeExpanded = teeNodeState.ActionNodeId;
				if (nodeToBeExpanded != null)
				{
					// This test is not part of the else-if chain below. An "@AT" node can load
					// application types and then also match one of the prefix branches, which
					// overwrites Success.
					if ((nodeToBeExpanded.EndsWith("@AT")))
					{
						Success = LoadApplicationTypes(nodeToBeExpanded);
					}

					//if it is a child node of Process State node (task #56)
					if (nodeToBeExpanded.StartsWith("PSAPTYPE_"))
					{
						LoadApplicationTypesForProcessState(nodeToBeExpanded, out Success);
					}
					else if (nodeToBeExpanded.StartsWith("PSSTACHK_"))
					{
						LoadStatusChecksForProcessState(nodeToBeExpanded, out Success);
					}
					else if (nodeToBeExpanded.EndsWith("@PS"))
					{
						// Nodes for a process state itself show an empty grid.
						SwapView("uccTypes", PagePath + "/UseProcessManagerCheckTypeGridEmpty.ascx");
						Success = true;
					}
					else if (nodeToBeExpanded.CompareTo(m_ProcessState_ID) == 0)
					{
						SwapView("uccTypes", PagePath + "/UseProcessManagerCheckTypeGridEmpty.ascx");
						Success = true;
					}
					//if it is one of the Prefixes then display Grid to enter its cost - add ability to tell what type we are looking at
					else if (nodeToBeExpanded.StartsWith(m_REGULARPREFIX))
					{
						//store fee type node in StateValues
						SaveStateValue("FeeTypeNode", nodeToBeExpanded);
						LoadRegularFeeGrid(nodeToBeExpanded, out Success);
					}
					else if (nodeToBeExpanded.StartsWith(m_ATCOSTPREFIX))
					{
						//store fee type node in StateValues
						SaveStateValue("FeeTypeNode", nodeToBeExpanded);
						LoadAtCostFeeGrid(nodeToBeExpanded, out Success);
					}
					else if (nodeToBeExpanded.StartsWith(m_ADDITIONALDEPOSITPREFIX))
					{
						//store fee type node in StateValues
						SaveStateValue("FeeTypeNode", nodeToBeExpanded);
						LoadAdditionalDepositFeeGrid(nodeToBeExpanded, out Success);
					}
					else if (nodeToBeExpanded.StartsWith(m_INITIALDEPOSITPREFIX))
					{
						//store fee type node in StateValues
						SaveStateValue("FeeTypeNode", nodeToBeExpanded);
						LoadInitialDepositFeeGrid(nodeToBeExpanded, out Success);
					}
					//if it is a child node of Process State node (task #56)
					else if (nodeToBeExpanded.StartsWith("PSL_"))
					{
						LoadContractorLicensesGrid(nodeToBeExpanded, true, out Success);
					}
					else if (nodeToBeExpanded.StartsWith("PSI_"))
					{
						LoadInspectionsGrid(nodeToBeExpanded, out Success);
					}
					else if (nodeToBeExpanded.StartsWith("PSR_"))
					{
						LoadReviewsGrid(nodeToBeExpanded, out Success);
					}
					else if (nodeToBeExpanded.StartsWith("PSC_"))
					{
						LoadConditionsGrid(nodeToBeExpanded, out Success);
					}
					else if (nodeToBeExpanded.StartsWith("PSCS_"))
					{
						LoadConstraintsGrid(nodeToBeExpanded, true, out Success);
					}

						//if it is a child node of Application Type Node (task #56)
					else if (nodeToBeExpanded.StartsWith("SSL_"))
					{
						LoadInspectionSchedulesGrid(nodeToBeExpanded, out Success);
					}
					else if (nodeToBeExpanded.StartsWith(m_ApplicationDetailsNodePrefix))
					{
						//store application detail node in StateValues
						SaveStateValue("DtlTypeNode", nodeToBeExpanded);
						LoadApplicationDetailsGrid(nodeToBeExpanded, out Success);
					}
					else if (nodeToBeExpanded.StartsWith(m_ReviewDetailsNodePrefix))
					{
						//store review detail node in StateValues
						SaveStateValue("DtlTypeNode", nodeToBeExpanded);
						LoadReviewDetailsGrid(nodeToBeExpanded, out Success);
					}
					else if (nodeToBeExpanded.StartsWith(m_InspectionDetailsNodePrefix))
					{
						//store inspection detail node in StateValues
						SaveStateValue("DtlTypeNode", nodeToBeExpanded);
						LoadInspectionDetailsGrid(nodeToBeExpanded, out Success);
					}

					// This is also reached when no branch matched, so an unknown node id falls
					// back to the application types grid.
					if (!Success)
					{
						SwapView("uccTypes", PagePath + "/UseApplicationTypesGrid.ascx");
					}
				}//---if (nodeToBeExpanded != null)
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
		}

		/// <summary>
		/// Loads child nodes at Process State level
		/// </summary>
		/// <returns></returns>
		public Result LoadChildNodes()
		{
			Result ActionResult = Result.Success;
			try
			{
				TreeSelectionState teeNodeState = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				if (teeNodeState != null)
				{
					string nodeToBeExpanded = teeNodeState.ActionNodeId;
					ActionResult = PopulateChildNodes(nodeToBeExpanded);
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return ActionResult;
		}

		/// <summary>
		/// OnValidate
		/// </summary>
		/// <returns></returns>
		public Result OnValidate()
		{
			CompList.Clear();
			return CloseView();
		}

		public Result OnCreateApplicationDetailType()
		{
			Result res = Result.Success;

			SaveStateValue("CurrentMode", "Add");
			
			TreeSelectionState teeNodeState = (TreeSelectionState) GetControlValue(m_PROCESSMANAGER_TREE_ID);
			if (teeNodeState != null)
			{
				string nodeToBeExpanded = "";
				bool gridSelected = false;
				// NodeTypeMatch reports through gridSelected whether the tree's action node can be
				// used directly. If it can't, the detail node saved when the grid was last shown
				// is used instead. An empty result means neither is available.
				res = NodeTypeMatch(teeNodeState, "gridApplicationDetails", "gridColumn5", m_ApplicationDetailsNodePrefix, out gridSelected);
				if (res.IsSuccess)
				{
					if (gridSelected)
					{
						nodeToBeExpanded = teeNodeState.ActionNodeId;
					}
					else
					{
						if (GetStateValue("DtlTypeNode") != null)
						{
							nodeToBeExpanded = GetStateValue("DtlTypeNode").ToString();
						}
					}
					if (nodeToBeExpanded.Length == 0)
					{
						res += new Result((long)Errors.ERRORS_INVALID_NODE_SELECTION, ResultSeverity.Error, "Invalid Node Selection");
					}
					else
					{
						IApplicationDetailTypeCollection details = (IApplicationDetailTypeCollection) CompList.GetByID(m_APPLICATIONDETAILTYPECOLLECTION_ID);

						// If working list has Application Detail Type, remove it
						if (CompList.GetByID(m_APPLICATIONDETAILTYPE_ID) != null)
						{
							CompList.RemoveByID(m_APPLICATIONDETAILTYPE_ID);
						}
					
						IApplicationDetailType applicationDetail = (IApplicationDetailType) NewComponent(ApplDetailTypeMoniker);
						if (applicationDetail != null)
						{
							CompList.Add(applicationDetail, m_APPLICATIONDETAILTYPE_ID);
						}

						// The child applet reads these by position: collection, item, mode, and,
						// for application details only, the process-state flag. Keep the order.
						ArrayList paramArray = new ArrayList();
						paramArray.Add(details);
						paramArray.Add(applicationDetail);
						paramArray.Add("Add");
						if (nodeToBeExpanded.EndsWith(m_ProcessStateNodeSuffix))
						{
							// Takes the digits between the first "_" and the first "@" as the
							// process state key, e.g. "X_42@PS" gives Substring(2, 2) = "42". A
							// node id with no "_" before the "@", or with non-numeric text there,
							// makes int.Parse or Substring throw, and this method has no catch.
							applicationDetail.AddOnProcessState.ProcessStateKey = int.Parse(nodeToBeExpanded.Substring(nodeToBeExpanded.IndexOf("_")+1,(nodeToBeExpanded.IndexOf("@")-nodeToBeExpanded.IndexOf("_")-1)));
							// The process state is loaded before its application type key is
							// copied, because the key comes from the loaded record.
							res = applicationDetail.AddOnProcessState.LoadByKey();
							if (!res.IsSuccess || res.IsNoDataFound)
								return res;

							applicationDetail.ApplicationType.ApplicationTypeKey = applicationDetail.AddOnProcessState.ApplicationType.ApplicationTypeKey;

							paramArray.Add(true);

							CallChildApplet(ApplicationDetailAppletMoniker, new EventDelegate(this.UpdateApplicationDetailsGrid), paramArray, true);
						}
						else
						{
							// Same "_" to "@" slice as above, read here as an application type
							// key. The node id must contain "@" after the first "_", or Substring
							// gets a negative length and throws.
							applicationDetail.ApplicationType.ApplicationTypeKey = int.Parse(nodeToBeExpanded.Substring(nodeToBeExpanded.IndexOf("_")+1,(nodeToBeExpanded.IndexOf("@")-nodeToBeExpanded.IndexOf("_")-1)));

							paramArray.Add(false);

							CallChildApplet(ApplicationDetailAppletMoniker, new EventDelegate(this.UpdateApplicationDetailsGrid), paramArray, false);
						}

					}
				}
			}
			return res;
		}
		public Result OnCreateReviewDetailType()
		{
			Result res = Result.Success;
			SaveStateValue("CurrentMode", "Add");

			TreeSelectionState teeNodeState = (TreeSelectionState) GetControlValue(m_PROCESSMANAGER_TREE_ID);
			if (teeNodeState != null)
			{
				string nodeToBeExpanded = "";
				bool gridSelected = false;
				res = NodeTypeMatch(teeNodeState, "gridReviewDetails", "gridColumn5", m_ReviewDetailsNodePrefix, out gridSelected);
				if (res.IsSuccess)
				{
					if (gridSelected)
					{
						nodeToBeExpanded = teeNodeState.ActionNodeId;
					}
					else
					{
						if (GetStateValue("DtlTypeNode") != null)
						{
							nodeToBeExpanded = GetStateValue("DtlTypeNode").ToString();
						}
					}
					if (nodeToBeExpanded.Length == 0)
					{
						res += new Result((long)Errors.ERRORS_INVALID_NODE_SELECTION, ResultSeverity.Error, "Invalid Node Selection");
					}
					else
					{
						IReviewDetailTypeCollection details = (IReviewDetailTypeCollection) CompList.GetByID(m_REVIEWDETAILTYPECOLLECTION_ID);

						// If working list has Review Detail Type, remove it
						if (CompList.GetByID(m_REVIEWDETAILTYPE_ID) != null)
						{
							CompList.RemoveByID(m_REVIEWDETAILTYPE_ID);
						}
					
						IReviewDetailType reviewDetail = (IReviewDetailType) NewComponent(ReviewDetailTypeMoniker);
						if (reviewDetail != null)
						{
							CompList.Add(reviewDetail, m_REVIEWDETAILTYPE_ID);
						}

						ArrayList paramArray = new ArrayList();
						paramArray.Add(details);
						paramArray.Add(reviewDetail);
						paramArray.Add("Add");

						if (nodeToBeExpanded.EndsWith(m_ProcessStateNodeSuffix))
						{
							// Strips the detail prefix from the front and the process state suffix
							// from the end, so the prefix length must match the id exactly. With a
							// 4-character prefix and a 3-character suffix, an 11-character id such
							// as "ABCD123@PS" would yield Substring(4, 11-4-3) = "123".
							int PSKey = int.Parse(nodeToBeExpanded.Substring(m_ReviewDetailsNodePrefix.Length, (nodeToBeExpanded.Length - m_ReviewDetailsNodePrefix.Length - m_ProcessStateNodeSuffix.Length)));
							reviewDetail.ReviewType.AddOnProcessState.ProcessStateKey = PSKey;
							// LoadByKey failures are merged into res, but the child applet opens
							// either way.
							res += reviewDetail.ReviewType.AddOnProcessState.LoadByKey();
							CallChildApplet(ReviewDetailAppletMoniker, new EventDelegate(this.UpdateReviewDetailsGrid), paramArray);
						}
						else
						{
							// Uses the application type suffix length instead. Any node that does
							// not end in the process state suffix is assumed to end in the
							// application type suffix, so an id with another ending gives a wrong
							// slice or throws.
							int ATKey = int.Parse(nodeToBeExpanded.Substring(m_ReviewDetailsNodePrefix.Length, (nodeToBeExpanded.Length - m_ReviewDetailsNodePrefix.Length - m_ApplicationTypeNodeSuffix.Length)));
							reviewDetail.ReviewType.ApplicationType.ApplicationTypeKey = ATKey;
							res += reviewDetail.ReviewType.ApplicationType.LoadByKey();
							CallChildApplet(ReviewDetailAppletMoniker, new EventDelegate(this.UpdateReviewDetailsGrid), paramArray);
						}

					}
				}
			}
			return res;
		}

		public Result OnCreateInspectionDetailType()
		{
			Result res = Result.Success;
			SaveStateValue("CurrentMode", "Add");

			TreeSelectionState teeNodeState = (TreeSelectionState) GetControlValue(m_PROCESSMANAGER_TREE_ID);
			if (teeNodeState != null)
			{
				string nodeToBeExpanded = "";
				bool gridSelected = false;
				res = NodeTypeMatch(teeNodeState, "gridInspectionDetails", "gridColumn5", m_InspectionDetailsNodePrefix, out gridSelected);
				if (res.IsSuccess)
				{
					if (gridSelected)
					{
						nodeToBeExpanded = teeNodeState.ActionNodeId;
					}
					else
					{
						if (GetStateValue("DtlTypeNode") != null)
						{
							nodeToBeExpanded = GetStateValue("DtlTypeNode").ToString();
						}
					}
					if (nodeToBeExpanded.Length == 0)
					{
						res += new Result((long)Errors.ERRORS_INVALID_NODE_SELECTION, ResultSeverity.Error, "Invalid Node Selection");
					}
					else
					{
						IInspectionDetailTypeCollection details = (IInspectionDetailTypeCollection) CompList.GetByID(m_INSPECTIONDETAILTYPECOLLECTION_ID);

						// If working list has Inspection Detail Type, remove it
						if (CompList.GetByID(m_INSPECTIONDETAILTYPE_ID) != null)
						{
							CompList.RemoveByID(m_INSPECTIONDETAILTYPE_ID);
						}
					
						IInspectionDetailType inspectionDetail = (IInspectionDetailType) NewComponent(InspectionDetailTypeMoniker);
						if (inspectionDetail != null)
						{
							CompList.Add(inspectionDetail, m_INSPECTIONDETAILTYPE_ID);
						}

						ArrayList paramArray = new ArrayList();
						paramArray.Add(details);
						paramArray.Add(inspectionDetail);
						paramArray.Add("Add");

						if (nodeToBeExpanded.EndsWith(m_ProcessStateNodeSuffix))
						{
							// Prefix and suffix are cut off by length, not by searching for "_"
							// and "@" as the application detail path does, so a change to either
							// constant's length shifts the parsed key.
							int PSKey = int.Parse(nodeToBeExpanded.Substring(m_InspectionDetailsNodePrefix.Length, (nodeToBeExpanded.Length - m_InspectionDetailsNodePrefix.Length - m_ProcessStateNodeSuffix.Length)));
							inspectionDetail.InspectionType.AddOnProcessState.ProcessStateKey = PSKey;
							res += inspectionDetail.InspectionType.AddOnProcessState.LoadByKey();
							CallChildApplet(InspectionDetailAppletMoniker, new EventDelegate(this.UpdateInspectionDetailsGrid), paramArray);
						}
						else
						{
							int ATKey = int.Parse(nodeToBeExpanded.Substring(m_InspectionDetailsNodePrefix.Length, (nodeToBeExpanded.Length - m_InspectionDetailsNodePrefix.Length - m_ApplicationTypeNodeSuffix.Length)));
							inspectionDetail.InspectionType.ApplicationType.ApplicationTypeKey = ATKey;
							res += inspectionDetail.InspectionType.ApplicationType.LoadByKey();
							CallChildApplet(InspectionDetailAppletMoniker, new EventDelegate(this.UpdateInspectionDetailsGrid), paramArray);
						}

					}
				}
			}
			return res;
		}

		public Result OnEditApplicationDetailType(int applicationDetailTypeKey)
		{
			Result res = Result.Success;
			bool Success = false;
			TreeSelectionState teeNodeState = (TreeSelectionState) GetControlValue(m_PROCESSMANAGER_TREE_ID);
			if (teeNodeState != null)
			{
				string nodeToBeExpanded = "";
				SaveStateValue("CurrentMode", "Update");
				bool gridSelected = false;
				res = NodeTypeMatch(teeNodeState, "gridApplicationDetails", "gridColumn5", m_ApplicationDetailsNodePrefix, out gridSelected);
				if (res.IsSuccess)
				{
					if (gridSelected)
					{
						nodeToBeExpanded = teeNodeState.ActionNodeId;
					}
					else
					{
						if (GetStateValue("DtlTypeNode") != null)
						{
							nodeToBeExpanded = GetStateValue("DtlTypeNode").ToString();
						}
					}
					if (nodeToBeExpanded.Length == 0)
					{
						res += new Result((long)Errors.ERRORS_INVALID_NODE_SELECTION, ResultSeverity.Error, "Invalid Node Selection");
					}
					else
					{
						
						IApplicationDetailTypeCollection details = (IApplicationDetailTypeCollection) CompList.GetByID(m_APPLICATIONDETAILTYPECOLLECTION_ID);

					
						// The key must be in the collection held under the collection ID. If it is
						// not, nothing opens and res still reports success.
						IApplicationDetailType applicationDetail = null;
						// Get the Application Detail Type from the collection
						foreach (IApplicationDetailType node in (IEnumerable) details)
						{
							if (node.ApplicationDetailTypeKey == applicationDetailTypeKey)
							{
								applicationDetail = node;
								Success = true;
								break;
							}
						}
						// If the node was found, navigate to it
						if (Success)
						{
							
							ArrayList paramArray = new ArrayList();
							bool processState = false;
							paramArray.Add(details);
							paramArray.Add(applicationDetail);
							paramArray.Add("Update");

							// Both the list entry and the CallChildApplet argument carry the same
							// process-state flag.
							processState = nodeToBeExpanded.EndsWith(m_ProcessStateNodeSuffix)
								? true
								: false;

							if (nodeToBeExpanded.EndsWith(m_ProcessStateNodeSuffix))
							{
								paramArray.Add(true);
							}
							else
							{
								paramArray.Add(false);
							}

							CallChildApplet(ApplicationDetailAppletMoniker, new EventDelegate(this.UpdateApplicationDetailsGrid), paramArray, processState);
						}
					
					}
				}
			}
			return res;
		}

		public Result OnEditInspectionDetailType(int inspectionDetailTypeKey)
		{
			// Unlike the application detail edit, this does not set CurrentMode, so the mode left
			// by the previous action stays in effect.
			Result res = Result.Success;
			bool Success = false;
			// Load collection
			IInspectionDetailTypeCollection details = (IInspectionDetailTypeCollection) CompList.GetByID(m_INSPECTIONDETAILTYPECOLLECTION_ID);

			IInspectionDetailType inspectionDetail = null;
			// Get the Inspection Detail Type from the collection
			foreach (IInspectionDetailType node in (IEnumerable) details)
			{
				if (node.InspectionDetailTypeKey == inspectionDetailTypeKey)
				{
					inspectionDetail = node;
					Success = true;
					break;
				}
			}
			// If the node was found, navigate to it
			if (Success)
			{
				
				ArrayList paramArray = new ArrayList();
				paramArray.Add(details);
				paramArray.Add(inspectionDetail);
				paramArray.Add("Update");
				CallChildApplet(InspectionDetailAppletMoniker, new EventDelegate(this.UpdateInspectionDetailsGrid), paramArray);
			}

					
			return res;
		}
		public Result OnEditReviewDetailType(int reviewDetailTypeKey)
		{
			Result res = Result.Success;
			bool Success = false;
			// Load collection
			SaveStateValue("CurrentMode", "Update");
			IReviewDetailTypeCollection details = (IReviewDetailTypeCollection) CompList.GetByID(m_REVIEWDETAILTYPECOLLECTION_ID);

			IReviewDetailType reviewDetail = null;
			// Get the Review Detail Type from the collection
			foreach (IReviewDetailType node in (IEnumerable) details)
			{
				if (node.ReviewDetailTypeKey == reviewDetailTypeKey)
				{
					reviewDetail = node;
					Success = true;
					break;
				}
			}
			// If the node was found, navigate to it
			if (Success)
			{
				ArrayList paramArray = new ArrayList();
				paramArray.Add(details);
				paramArray.Add(reviewDetail);
				paramArray.Add("Update");
				CallChildApplet(ReviewDetailAppletMoniker, new EventDelegate(this.UpdateReviewDetailsGrid), paramArray);
			}

					
			return res;
		}
		public Result UpdateApplicationDetailsGrid(params object[] val)
		{
			Result result = Result.Success;

			GridState appDtlState = (GridState) FindGridState("gridApplicationDetails");
			// If the current grid is the Application Details list grid, refresh it
			if (appDtlState != null)
			{
				// The grid is only refreshed when it is still on the page. The callback receives
				// no values and always returns success.
				appDtlState.Refresh(true);
			}
			return result;
		}
		public Result UpdateReviewDetailsGrid(params object[] val)
		{
			Result result = Result.Success;

			GridState revDtlState = (GridState) FindGridState("gridReviewDetails");
			// If the current grid is the Review Details list grid, refresh it
			if (revDtlState != null)
			{
				revDtlState.Refresh(true);
			}
			return result;
		}
		public Result UpdateInspectionDetailsGrid(params object[] val)
		{
			Result result = Result.Success;

			GridState inspDtlState = (GridState) FindGridState("gridInspectionDetails");
			// If the current grid is the Inspection Details list grid, refresh it
			if (inspDtlState != null)
			{
				inspDtlState.Refresh(true);
			}
			return result;
		}
		public Result OnDeleteInspectionDetailType(params object[] obj)
		{
			Result result = Result.Success;

			// Get a reference to the gridstate control
			GridState inspDtlState = (GridState) GetControlValueContaining("gridInspectionDetails");
			// If a valid grid
			if (inspDtlState != null)
			{
				// Get an inspection detail type object
				IInspectionDetailType node = (IInspectionDetailType) NewComponent(InspectionDetailTypeMoniker);

				// Get an access group object
				IAccessGroup group = (IAccessGroup) NewComponent("Welririx.Core.AccessControl.AccessGroup");

				// If the both objects were created sucessfully
				if (node != null && group != null)
				{
					// Initialize the key of the detail type component and load it from the db
					node.PrimaryKey = inspDtlState.DeletedKeys[0];
					// The record has to be loaded before the rows are deleted, because the access
					// group key cannot be read from it afterwards.
					node.LoadByKey();

					// Get the access group key
					int accessGroupKey = node.AccessItem.AccessGroup.AccessGroupKey;

					// Delete the selected rows from the database
					result = DeleteGridRows(inspDtlState);

					// If the deletion worked
					if (result.IsSuccess)
					{
						// Unassign all users from this Access Item and remove the access Item
						result = group.DeleteAccessGrp(accessGroupKey);
					}
				}
			}
			return result;
		}

		public Result OnDeleteReviewDetailType(params object[] obj)
		{
			Result result = Result.Success;

			// Get a reference to the gridstate control
			GridState revDtlState = (GridState) GetControlValueContaining("gridReviewDetails");
			// If a valid grid
			if (revDtlState != null)
			{

				// Get a review detail type object
				IReviewDetailType node = (IReviewDetailType) NewComponent(ReviewDetailTypeMoniker);

				// Get an access group object
				IAccessGroup group = (IAccessGroup) NewComponent("Welririx.Core.AccessControl.AccessGroup");

				// If the both objects were created sucessfully
				if (node != null && group != null)
				{
					// Initialize the key of the detail type component and load it from the db
					node.PrimaryKey = revDtlState.DeletedKeys[0];
					node.LoadByKey();

					// Get the access group key
					int accessGroupKey = node.AccessItem.AccessGroup.AccessGroupKey;

					// Delete the selected rows from the database
					result = DeleteGridRows(revDtlState);

					// If the deletion worked
					if (result.IsSuccess)
					{
						// Unassign all users from this Access Item and remove the access Item
						result = group.DeleteAccessGrp(accessGroupKey);
					}
				}
			}
			return result;
		}

		
		public Result OnDeleteApplicationDetailType(params object[] obj)
		{
			Result result = Result.Success;

			// Get a reference to the gridstate control
			GridState appDtlState = (GridState) GetControlValueContaining("gridApplicationDetails");
			// If a valid grid
			if (appDtlState != null)
			{

				// Get an application detail type object
				IApplicationDetailType node = (IApplicationDetailType) NewComponent(ApplDetailTypeMoniker);

				// Get an access group object
				IAccessGroup group = (IAccessGroup) NewComponent("Welririx.Core.AccessControl.AccessGroup");

				// If the both objects were created sucessfully
				if (node != null && group != null)
				{
					// Initialize the key of the detail type component and load it from the db
					node.PrimaryKey = appDtlState.DeletedKeys[0];
					node.LoadByKey();

					// Get the access group key
					int accessGroupKey = node.AccessItem.AccessGroup.AccessGroupKey;

					// Delete the selected rows from the database
					result = DeleteGridRows(appDtlState);

					// If the deletion worked
					if (result.IsSuccess)
					{
						// Unassign all users from this Access Item and remove the access Item
						result = group.DeleteAccessGrp(accessGroupKey);
					}
				}
			}
			return result;
		}


		// Add an Initial Deposit child node at the process state level
		private Result AddInitialDepositNode(int parentNodeKey, DetailsParentNodeType parentNodeType, string parentNodeID)
		{
			Result res = Result.Success;

			try
			{
				// Fee nodes are added only for users with the fee-type edit access. Other users do
				// not see them, and the method still returns success.
				if (CurrentUser.HasAccess(EditFeeTypeAccessID))
				{
					string key = null;
					
					// Figure out the prefix and set the type label.
					if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
					{
						// Process state parent ids are read as three leading characters, a key,
						// then "*", a second key, then "@". For an id like "ABC12*7@PS",
						// Substring(3, 5-3) = "12" and the second key is "7". An id without "*" or
						// "@" makes Substring throw, and OpenErrorBox shows it.
						int dotIndex = int.Parse(parentNodeID.Substring(3,(parentNodeID.IndexOf("*") - 3)));
						int apIndex = parentNodeID.IndexOf("*") + 1;
						int ATIndex = int.Parse(parentNodeID.Substring(apIndex, (parentNodeID.IndexOf("@")-apIndex)));
						// The child key keeps both parsed numbers joined by "*". The fee-grid
						// loaders receive this full string, so the layout must stay in step with
						// whatever parses it there.
						key = m_INITIALDEPOSITPREFIX + dotIndex.ToString() + "*" + ATIndex.ToString() + m_ProcessStateNodeSuffix;
					}
					else if (parentNodeType == DetailsParentNodeType.ApplicationTypeNode)
					{
						// Application type parents use their numeric key directly, e.g. key 7
						// gives prefix + "7" + the application type suffix.
						key = m_INITIALDEPOSITPREFIX + parentNodeKey.ToString() + m_ApplicationTypeNodeSuffix;
					}
					// If parentNodeType is neither parent kind, key stays null and a node with a
					// null id is added.
					TreeNodeWeb feeNode = new TreeNodeWeb(key, m_InitialDeposit);
					feeNode.IconUrl = ("none");
					Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, parentNodeID, feeNode, false));
					// Fee nodes are leaves. This tells the tree there is nothing to expand under
					// them.
					Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, key));
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			return res;
		}

		// Add an Additional Deposit child node at the process state level
		private Result AddAdditionalDepositNode(int parentNodeKey, DetailsParentNodeType parentNodeType, string parentNodeID)
		{
			Result res = Result.Success;

			try
			{
				if (CurrentUser.HasAccess(EditFeeTypeAccessID))
				{
					string key = null;

					// Figure out the prefix and set the type label.
					if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
					{
						int dotIndex = int.Parse(parentNodeID.Substring(3,(parentNodeID.IndexOf("*") - 3)));
						int apIndex = parentNodeID.IndexOf("*") + 1;
						int ATIndex = int.Parse(parentNodeID.Substring(apIndex, (parentNodeID.IndexOf("@")-apIndex)));
						key = m_ADDITIONALDEPOSITPREFIX + dotIndex.ToString() + "*" + ATIndex.ToString() + m_ProcessStateNodeSuffix;
					}
					else if (parentNodeType == DetailsParentNodeType.ApplicationTypeNode)
					{
						key = m_ADDITIONALDEPOSITPREFIX + parentNodeKey.ToString() + m_ApplicationTypeNodeSuffix;
					}
					TreeNodeWeb feeNode = new TreeNodeWeb(key, m_AdditionalDeposit);
					feeNode.IconUrl = ("none");
					Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, parentNodeID, feeNode, false));
					Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, key));
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			return res;
		}

		// Add an At Cost child node at the process state level
		private Result AddAtCostNode(int parentNodeKey, DetailsParentNodeType parentNodeType, string parentNodeID)
		{
			Result res = Result.Success;

			try
			{
				if (CurrentUser.HasAccess(EditFeeTypeAccessID))
				{
					string key = null;

					// Figure out the prefix and set the type label.
					if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
					{
						int dotIndex = int.Parse(parentNodeID.Substring(3,(parentNodeID.IndexOf("*") - 3)));
						int apIndex = parentNodeID.IndexOf("*") + 1;
						int ATIndex = int.Parse(parentNodeID.Substring(apIndex, (parentNodeID.IndexOf("@")-apIndex)));
						key = m_ATCOSTPREFIX + dotIndex.ToString() + "*" + ATIndex.ToString() + m_ProcessStateNodeSuffix;
					}
					else if (parentNodeType == DetailsParentNodeType.ApplicationTypeNode)
					{
						key = m_ATCOSTPREFIX + parentNodeKey.ToString() + m_ApplicationTypeNodeSuffix;
					}
					TreeNodeWeb feeNode = new TreeNodeWeb(key, m_AtCost);
					feeNode.IconUrl = ("none");
					Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, parentNodeID, feeNode, false));
					Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, key));
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			return res;
		}
		// Add a Regular child node at the process state level
		private Result AddRegularNode(int parentNodeKey, DetailsParentNodeType parentNodeType, string parentNodeID)
		{
			Result res = Result.Success;

			try
			{
				if (CurrentUser.HasAccess(EditFeeTypeAccessID))
				{
					string key = null;

					// Figure out the prefix and set the type label.
					if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
					{
						int dotIndex = int.Parse(parentNodeID.Substring(3,(parentNodeID.IndexOf("*") - 3)));
						int apIndex = parentNodeID.IndexOf("*") + 1;
						int ATIndex = int.Parse(parentNodeID.Substring(apIndex, (parentNodeID.IndexOf("@")-apIndex)));
						key = m_REGULARPREFIX + dotIndex.ToString() + "*" + ATIndex.ToString() + m_ProcessStateNodeSuffix;
					}
					else if (parentNodeType == DetailsParentNodeType.ApplicationTypeNode)
					{
						key = m_REGULARPREFIX + parentNodeKey.ToString() + m_ApplicationTypeNodeSuffix;
					}
					TreeNodeWeb feeNode = new TreeNodeWeb(key, m_Regular);
					feeNode.IconUrl = ("none");
					Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, parentNodeID, feeNode, false));
					Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, key));
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			return res;
		}
	}
}
