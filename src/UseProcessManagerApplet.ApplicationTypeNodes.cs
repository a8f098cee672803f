/*
 * Builds the application-type part of the process manager tree and the cloning rules for an
 * application type. PopulateApplicationTypesChildNodes is the entry point when a node expands: it
 * resets the node, then fills either a category with subcategory and application-type nodes, or an
 * application-type node with its Activities and Fees and Milestones branches. Node IDs carry keys
 * that these methods later parse back out, such as "12@AT" for a category and "TYPE_12@AT" for an
 * application type, so the prefixes and the "@AT" suffix must stay in step across methods. Each
 * tree change is queued as a command on Page against m_PROCESSMANAGER_TREE_ID. Most methods catch
 * exceptions, show an error box and return the Result they had so far.
 */
using System;
using System.Web;
using System.Web.SessionState;
using Welririx;
using Welririx.CDR;
using Welririx.Billing;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use
{
	public partial class UseProcessManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
	{
		#region Private Methods

		/// <summary>
		/// Attaches to cRule one child rule for each non-empty collection of objAppType, some with
		/// nested rules for that collection's own children; an empty collection gets no rule.
		/// Strings added to m_oReferenceRepairItems name the references each rule lists for repair.
		/// cRule is only changed, never replaced, although it is passed by ref. An exception is not
		/// rethrown but added to the returned Result as an Error with FAILEDApplicationTypeCloning,
		/// so rules attached before the failure stay in place.
		/// </summary>
		private Result CreateChildrenCloningRules( IApplicationType objAppType, ref CloningRule cRule )
		{
			Result result = Result.Success;
			try
			{
				if ( objAppType.InspectionTypes.Count > 0 )
				{
					// Inspection types carry two nested rules, one for their detail-type
					// collection and one for their filter group links, each listing the
					// inspection-type collection as a reference to repair.
					CloningRule cRule3 = new CloningRule("InspectionTypes");
					CloningRule cRule4 = new CloningRule(m_INSPECTIONDETAILTYPECOLLECTION_ID);
					CloningRule cRule5 = new CloningRule("FilterGroupLinks");
					cRule3.m_oReferenceRepairItems.Add("ApplicationType" );
					cRule3.m_oReferenceRepairItems.Add( "AddOnProcessState" );
					cRule3.m_oReferenceRepairItems.Add( "MaximumInspectionFee" );
					cRule3.m_oReferenceRepairItems.Add( "ReInspectionFee" );
					cRule4.m_oReferenceRepairItems.Add( m_InspTypeCollCompId );
					cRule5.m_oReferenceRepairItems.Add( m_InspTypeCollCompId );
					cRule.AddChildCloningRule( cRule3 );
					cRule3.AddChildCloningRule( cRule4 );
					cRule3.AddChildCloningRule( cRule5 );
				}
				if ( objAppType.ReviewTypes.Count > 0 )
				{
					// Reviews follow the inspection shape, but the review rule itself lists only
					// ApplicationType and AddOnProcessState.
					CloningRule cRule3 = new CloningRule( "ReviewTypes" );
					CloningRule cRule4 = new CloningRule( m_REVIEWDETAILTYPECOLLECTION_ID ); 
					CloningRule cRule5 = new CloningRule( "FilterGroupLinks" );
					cRule3.m_oReferenceRepairItems.Add( "ApplicationType" );
					cRule3.m_oReferenceRepairItems.Add( "AddOnProcessState" );
					cRule4.m_oReferenceRepairItems.Add( m_ReviewTypeCollCompId );
					cRule5.m_oReferenceRepairItems.Add( m_ReviewTypeCollCompId );
					cRule.AddChildCloningRule( cRule3 );
					cRule3.AddChildCloningRule( cRule4 );
					cRule3.AddChildCloningRule( cRule5 );
				}
				if( objAppType.ConditionTypes.Count > 0 )
				{
					CloningRule cRule3 = new CloningRule( "ConditionTypes" );
					cRule3.m_oReferenceRepairItems.Add( "ApplicationType" );
					cRule3.m_oReferenceRepairItems.Add( "AddOnProcessState" );
					cRule.AddChildCloningRule( cRule3 );
				}
				if( objAppType.Constraints.Count > 0 )
				{
					// Constraints are keyed by m_ConstriantsCollCompId rather than a property
					// name, and list ApplicationTypeKey rather than ApplicationType.
					CloningRule cRule3 = new CloningRule( m_ConstriantsCollCompId );
					cRule3.m_oReferenceRepairItems.Add( "ApplicationTypeKey" );
					cRule3.m_oReferenceRepairItems.Add( "Milestone" );
					cRule.AddChildCloningRule( cRule3 );
				}
				if( objAppType.FilterGroupLinks.Count > 0 )
				{
					CloningRule cRule3 = new CloningRule( "FilterGroupLinks" );
					cRule3.m_oReferenceRepairItems.Add( "ApplicationType" );
					cRule.AddChildCloningRule( cRule3 );
				}
				if ( objAppType.FeeTypes.Count > 0 )
				{
					CloningRule cRule3 = new CloningRule( "FeeTypes" );
					cRule3.m_oReferenceRepairItems.Add( "ApplicationType" );
					cRule3.m_oReferenceRepairItems.Add( "AddOnProcessState" );
					cRule3.m_oReferenceRepairItems.Add( "AdditionalDepositMilestone" );
					cRule3.m_oReferenceRepairItems.Add( "PayFeeMilestone" );
					cRule.AddChildCloningRule( cRule3 );
				}
				if( objAppType.LicenseGroups.Count > 0 )
				{
					// The nested LicenseGroupTypes rule lists only its link to m_LicGroup.
					CloningRule cRule3 = new CloningRule( m_LicGroupColl );
					CloningRule cRule4 = new CloningRule( "LicenseGroupTypes" );
					cRule4.m_oReferenceRepairItems.Add( m_LicGroup );
					cRule3.m_oReferenceRepairItems.Add( "ApplicationType" );
					cRule3.m_oReferenceRepairItems.Add( "AddOnProcessState" );
					cRule.AddChildCloningRule( cRule3 );
					cRule3.AddChildCloningRule( cRule4 );
				}
				if ( objAppType.PeriodicInspectionScheduleSetups.Count > 0 )
				{
					CloningRule cRule3 = new CloningRule(	"PeriodicInspectionScheduleSetups" );
					cRule3.m_oReferenceRepairItems.Add( "ApplicationType" );
					cRule3.m_oReferenceRepairItems.Add( m_InspTypeCollCompId );
					cRule3.m_oReferenceRepairItems.Add( "AddOnProcessState" );
					cRule.AddChildCloningRule( cRule3 );
				}	
			
				if ( objAppType.ApplicationDetailTypes.Count > 0 )
				{
					CloningRule cRule3 = new CloningRule( m_APPLICATIONDETAILTYPECOLLECTION_ID );
					cRule3.m_oReferenceRepairItems.Add( "ApplicationType" );
					cRule3.m_oReferenceRepairItems.Add( "AddOnProcessState" );
					cRule.AddChildCloningRule( cRule3 );
				}

				if( objAppType.ApplicationProcessStates.Count > 0 )
				{
					// Only the milestone rule and the status-check rule get an IsEffective Filter;
					// cRule5 to cRule9 and the constraints rule cRule10 have none. The five kinds
					// of status check hang under cRule4, and cRule10 hangs under the milestones,
					// listing only Milestone.
					CloningRule cRule3 = new CloningRule( "ApplicationProcessStates" );
					cRule3.Filter = ( delegate( IComponent c ) { return( c.IsEffective ); } );
					CloningRule cRule4 = new CloningRule( "ProcessStateStatusChecks" );
					cRule4.Filter = ( delegate( IComponent c ) { return( c.IsEffective ); } );
					CloningRule cRule5 = new CloningRule( "ProcessStateInspStatusChecks" );
					cRule5.m_oReferenceRepairItems.Add( m_InspTypeCollCompId );
					cRule5.m_oReferenceRepairItems.Add( m_UseProcessStateStatusCheck );
					CloningRule cRule6 = new CloningRule( "ProcessStateReviewStatusChecks");
					cRule6.m_oReferenceRepairItems.Add( m_ReviewTypeCollCompId );
					cRule6.m_oReferenceRepairItems.Add( m_UseProcessStateStatusCheck );
					CloningRule cRule7 = new CloningRule("ProcessStateConditionStatusChecks");
					cRule7.m_oReferenceRepairItems.Add( m_ConditionTypeCollCompId );
					cRule7.m_oReferenceRepairItems.Add( m_UseProcessStateStatusCheck );
					CloningRule cRule8 = new CloningRule("ProcessStateCaseStatusChecks");
					cRule8.m_oReferenceRepairItems.Add("ProcessStateStatusCheckKey");
					CloningRule cRule9 = new CloningRule("ProcessStateFeeStatusChecks");
					cRule9.m_oReferenceRepairItems.Add( m_FeeType );
					cRule9.m_oReferenceRepairItems.Add( m_UseProcessStateStatusCheck );
					CloningRule cRule10 = new CloningRule( m_ConstriantsCollCompId );
					cRule10.m_oReferenceRepairItems.Add( "Milestone" );

					cRule3.m_oReferenceRepairItems.Add( "ApplicationType" );
					cRule3.m_oReferenceRepairItems.Add("DefaultNextState");
					cRule4.m_oReferenceRepairItems.Add( "ProcessState"	);
					cRule.AddChildCloningRule(cRule3);
					cRule3.AddChildCloningRule( cRule10 );
					cRule3.AddChildCloningRule( cRule4 );
					cRule4.AddChildCloningRule( cRule5 );
					cRule4.AddChildCloningRule( cRule6 );
					cRule4.AddChildCloningRule( cRule7 );
					cRule4.AddChildCloningRule( cRule8 );
					cRule4.AddChildCloningRule(cRule9);
				}

			}
			catch( Exception exc)
			{
				result += new Result( AppletResultCodes.FAILEDApplicationTypeCloning, ResultSeverity.Error, "Failed to Clone Application Type in CreateChildrenCloningRules()", exc );			
			}
			return result;
		}

		// Create current AT
		public Result OnCreateApplicationType()
		{
			Result result = Result.Success;
			try
			{
				// Reuses the component already held in CompList under m_AppTypeCompId by clearing
				// it, or creates a new one, so the Add page starts from an empty application type
				// either way; the Add call registers it under that ID.
				IApplicationType obj = ( IApplicationType ) CompList.GetByID( m_AppTypeCompId );
				// Already created Clear it.
				if( obj != null )
				{
					obj.Clear();
				}
				else
				{
					obj = (IApplicationType)ServerApplication.NewComponent( ApplicationTypeMoniker, null, CurrentUser);
				}

				if ( obj != null ) 
					CompList.Add( obj, m_AppTypeCompId );

				// The bill type held under m_BillTypeCompId is cleared only when the CDR Billing
				// server license is purchased; otherwise it is left as it was.
				if ( CurrentUser.HasPurchasedServerLicense( "CDR Billing" ) )
				{
					IBillType objBillType = ( IBillType ) CompList.GetByID( m_BillTypeCompId);
					if( objBillType != null )
					{
						objBillType.Clear();
					}
				}
				obj.DynamicPORTALDisplayLevel = DPLevel.All;
				// CurrentPage and CurrentMode are saved to state before the modal window opens.
				SaveStateValue("CurrentPage", ApplicationCurrentPage.ApplicationType);
				SaveStateValue("CurrentMode", ApplicationPageMode.Add);
				result = OpenModalWindow( PagePath + "/UseApplicationTypeData.aspx?Mode=Add", 635, 726, "Application Type");
			}
			catch( Exception exc )
			{
				// Errors are shown rather than returned; result is only assigned by
				// OpenModalWindow, so an earlier failure still returns Success.
				OpenErrorBox(exc);
			}
			return result;
		}

		/// <summary>
		/// Returns true when nodeKey has at least one subcategory or, failing that, at least one
		/// application type. A failed category Load is treated like no data and falls through to
		/// the type check. A null component throws instead of returning false, so that exception
		/// reaches the caller's catch.
		/// </summary>
		private bool CategoryHasChildNodes(int nodeKey)
		{
			bool 
				checkSlave = false;
			IApplicationTypeCategoryCollection
				objAppCategory = (IApplicationTypeCategoryCollection)NewComponent("Welririx.CDR.Use.ApplicationTypeCategoryCollection", CurrentUser);
			if (objAppCategory == null)
			{
				throw new Exception("Failed to create ApplicationTypeCategoryCollection component.");
			}
			objAppCategory.ParentCategory = nodeKey;
			Result			
				result = objAppCategory.Load();

			if (result.IsSuccess && result != Result.NoDataFound)
			{
				checkSlave = true;
			}
			else
			{
				//no child category need to check application types now.
				IApplicationTypeCollection
					objAppTypeCollection = (IApplicationTypeCollection)NewComponent("Welririx.CDR.Use.ApplicationTypeCollection", CurrentUser);
				if (objAppTypeCollection == null)
				{
					throw new Exception("Failed to create ApplicationTypeCollection component.");
				}

				objAppTypeCollection.ApplicationTypeCategory = nodeKey;
				result = objAppTypeCollection.Load();
				if (result.IsSuccess && result != Result.NoDataFound)
				{
					checkSlave = true;
				}
			}
			return checkSlave;
		}

		private Result AddAppTypeNodes(int key, string nodeID)
		{
			Result result = Result.Success;
			try
			{
				IApplicationTypeCollection objAppTypeCollection = (IApplicationTypeCollection)NewComponent("Welririx.CDR.Use.ApplicationTypeCollection", CurrentUser);
				if (objAppTypeCollection == null) 
				{
					OpenMessageBox( "Failed to create ApplicationTypeCollection component.");
					return result;
				}
				objAppTypeCollection.ApplicationTypeCategory = key;
				result = objAppTypeCollection.Load();
				if(result.IsSuccess )
				{
					if( result != Result.NoDataFound )
					{
						foreach (IApplicationType objAppType in objAppTypeCollection)
						{
							// Each type is loaded before use, and a type that fails to load is
							// skipped. Because result is reassigned for each type, the returned
							// Result reflects only the last type's load and its add command, not
							// the whole loop.
							result = objAppType.Load();
							if (result.IsSuccess)
							{
								string  name = objAppType.ApplicationType;
								int key1 = objAppType.ApplicationTypeKey;
								string nodeID1 = "TYPE_" + key1 + "@AT";
								TreeNodeWeb node = new TreeNodeWeb(nodeID1, name+" - "+objAppType.Description);
								MenuCommand menuCommand = null;
								// Each menu entry gets its own ViewAccessId; change-category
								// reuses the edit access ID and clone uses the create ID.
								menuCommand = new MenuCommand(EditApplicationTypeDisplayText, EditApplicationTypeHandler);
								menuCommand.ViewAccessId = EditApplicationTypeAccessID;
								node.ContextMenu.Add(menuCommand);
								menuCommand = new MenuCommand(CloneApplicationTypeDisplayText + objAppType.ApplicationType, CloneApplicationTypeHandler);
								menuCommand.ViewAccessId = CreateApplicationTypeAccessID;
								node.ContextMenu.Add(menuCommand);
								menuCommand = new MenuCommand(ChangeCategoryDisplayText, ChangeApplicationTypeCategoryHandler);
								menuCommand.ViewAccessId = EditApplicationTypeAccessID;
								node.ContextMenu.Add(menuCommand);
								menuCommand = new MenuCommand(DeleteApplicationTypeDisplayText, DeleteApplicationTypeHandler);
								menuCommand.ViewAccessId = DeleteApplicationTypeAccessID;
								node.ContextMenu.Add(menuCommand);
								node.IconUrl = "page";
								result += Page.AddCommand( new CmdAddTreeNode( m_PROCESSMANAGER_TREE_ID, nodeID, node));
							}
						}
					}
				}
				return result;
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
				return result;
			}
		}

		private Result AddAppCategoryNodes(int key, string nodeID)
		{
			Result result = Result.Success;
			try
			{
				IApplicationTypeCategoryCollection objAppCategory = (IApplicationTypeCategoryCollection)NewComponent("Welririx.CDR.Use.ApplicationTypeCategoryCollection", CurrentUser);
				if (objAppCategory == null) 
				{
					OpenMessageBox( "Failed to create ApplicationTypeCategoryCollection component.");
					return result;
				}
				objAppCategory.ParentCategory = key;
				result = objAppCategory.Load();
				if(result.IsSuccess )
				{
					if( result != Result.NoDataFound )
					{
						foreach (IApplicationTypeCategory objAppCate in objAppCategory)
						{
							result = objAppCate.Load();
							if (result.IsSuccess)
							{
								int    k		  = objAppCate.ApplicationTypeCategoryKey;
								string name       = objAppCate.CategoryName;
								string nodeID1    = k.ToString() + "@AT";

								TreeNodeWeb node = new TreeNodeWeb(nodeID1, name);
								MenuCommand menuCommand = null;
								menuCommand = new MenuCommand(CreateApplicationTypeDisplayText, CreateApplicationTypeHandler);
								menuCommand.ViewAccessId = CreateApplicationTypeAccessID;
								node.ContextMenu.Add(menuCommand);
								menuCommand = new MenuCommand(CreateCategoryDisplayText, CreateCategoryHandler);
								menuCommand.ViewAccessId = CreateApplicationTypeAccessID;
								node.ContextMenu.Add(menuCommand);
								menuCommand = new MenuCommand(UpdateCategoryDisplayText, UpdateCategoryHandler);
								menuCommand.ViewAccessId = UpdateCategoryAccessID;
								node.ContextMenu.Add(menuCommand);
								menuCommand = new MenuCommand(DeleteCategoryDisplayText, DeleteCategoryHandler);
								menuCommand.ViewAccessId = DeleteApplicationTypeAccessID;
								node.ContextMenu.Add(menuCommand);
								node.IconUrl = "folder";
								node.IsSortedByText = true;
								result += Page.AddCommand( new CmdAddTreeNode( m_PROCESSMANAGER_TREE_ID, nodeID, node));
 								// A category with neither subcategories nor application types is
 								// marked as having no more children. The check costs up to two
 								// extra loads per category, and an exception from it lands in the
 								// catch below.
 								if (!CategoryHasChildNodes(k))
								{
									Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, nodeID1));
								}									
							}
							else
							{
								return result;
							}
						}
					}
				}
				return result;
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
				return result;
			}
		}

		/// <summary>
		/// Categories are added before application types, and the types are added only if the
		/// category step succeeded.
		/// </summary>
		private Result PopulateApplicationCategory(int key, string nodeID)
		{
			Result result = Result.Success;
			try
			{
				result = AddAppCategoryNodes(key, nodeID);
				if (result.IsSuccess)
				{					
					return AddAppTypeNodes(key, nodeID);
				}
				return result;
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
				return result;
			}
		}

		private Result AddConditionCategoryNode( int dApTypeKey, int dProcStateKey, string nodeID )
		{
			Result result = Result.Success;
			try
			{
				if (CurrentUser.HasAccess( ViewConditionAccessID))
				{
					if (dProcStateKey == 1)
					{
						TreeNodeWeb node = new TreeNodeWeb("CCAT_" + nodeID.Substring(4), "Conditions");
						node.IconUrl = "none";
						Page.AddCommand(new CmdAddTreeNode( m_PROCESSMANAGER_TREE_ID, nodeID, node, true));
						Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "CCAT_" + nodeID.Substring(4)));
					}
					else
					{
						string nextNodeID = "PSC_" + dApTypeKey + "@PS" + dProcStateKey;
						TreeNodeWeb node = new TreeNodeWeb(nextNodeID, "Conditions");
						node.IconUrl = "none";
						Page.AddCommand(new CmdAddTreeNode( m_PROCESSMANAGER_TREE_ID, nodeID, node, true));
						Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, nextNodeID));
					}
				}
				return result;
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
				return result;
			}
		}
		/// <summary>
		/// Same shape as the Conditions node, gated by ViewReviewAccessID and giving "PCAT_12@AT"
		/// for level 1; the other branch has no "PS" after the "@", so 12 and 7 give "PSR_12@7".
		/// </summary>
		private Result AddPlanReviewCategoryNode( int dApTypeKey, int dProcStateKey, string nodeID )
		{
			Result result = Result.Success;
			try
			{
				if (CurrentUser.HasAccess( ViewReviewAccessID))
				{
					if (dProcStateKey == 1)
					{
						TreeNodeWeb node = new TreeNodeWeb("PCAT_" + nodeID.Substring(4), "Reviews");
						node.IconUrl = "none";
						Page.AddCommand(new CmdAddTreeNode( m_PROCESSMANAGER_TREE_ID, nodeID, node, true));
						Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "PCAT_" + nodeID.Substring(4)));
					}
					else
					{
						string nextNodeID = "PSR_" + dApTypeKey + "@" + dProcStateKey;
						TreeNodeWeb node = new TreeNodeWeb(nextNodeID, "Reviews");
						node.IconUrl = "none";
						Page.AddCommand(new CmdAddTreeNode( m_PROCESSMANAGER_TREE_ID, nodeID, node, true));
						Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, nextNodeID));
					}
				}
				return result;
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
				return result;
			}
		}
		/// <summary>
		/// Same shape again, gated by ViewInspectionAccessID, giving "ICAT_12@AT" for level 1 or,
		/// for 12 and 7, "PSI_12@PS7".
		/// </summary>
		private Result AddInspectionCategoryNode( int dApTypeKey, int dProcStateKey, string nodeID )
		{
			Result result = Result.Success;
			try
			{
				if (CurrentUser.HasAccess( ViewInspectionAccessID))
				{
					if (dProcStateKey == 1)
					{
						TreeNodeWeb node = new TreeNodeWeb("ICAT_" + nodeID.Substring(4), "Inspections");
						node.IconUrl = "none";
						Page.AddCommand(new CmdAddTreeNode( m_PROCESSMANAGER_TREE_ID, nodeID, node, true));
						Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "ICAT_" + nodeID.Substring(4)));
					}
					else
					{
						string nextNodeID = "PSI_" + dApTypeKey + "@PS" + dProcStateKey;
						TreeNodeWeb node = new TreeNodeWeb(nextNodeID, "Inspections");
						node.IconUrl = "none";
						Page.AddCommand(new CmdAddTreeNode( m_PROCESSMANAGER_TREE_ID, nodeID, node, true));
						Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, nextNodeID));
					}
				}
				return result;
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
				return result;
			}
		}

		private Result AddActivitiesFeesNode(int key, string nodeID)
		{
			Result result = Result.Success;

			try
			{
				string activitiesFeesNodeID = "CAF_" + nodeID.Substring(5);
				TreeNodeWeb node = new TreeNodeWeb(activitiesFeesNodeID, "Activities and Fees");
				node.IconUrl = "none";
				Page.AddCommand(new CmdAddTreeNode( m_PROCESSMANAGER_TREE_ID, nodeID, node, true));
				if( result.IsSuccess )
					result = AddContractorLicenseNode(key, 1, activitiesFeesNodeID);
				if( result.IsSuccess )
					result = AddInspectionCategoryNode(key, 1, activitiesFeesNodeID);
				if( result.IsSuccess )
					result = AddInspectionScheduleNode(key, 1, activitiesFeesNodeID);
				if( result.IsSuccess )
					result = AddPlanReviewCategoryNode(key, 1, activitiesFeesNodeID);				
				if( result.IsSuccess )
					result = AddConditionCategoryNode(key, 1, activitiesFeesNodeID);
				if( result.IsSuccess )
					result = AddFeesNode(key, activitiesFeesNodeID, DetailsParentNodeType.ApplicationTypeNode);
				if( result.IsSuccess )
					result = AddConstraintsNode(key, 1, activitiesFeesNodeID);
				if( result.IsSuccess )
					result = AddStatusCodeNode(key, activitiesFeesNodeID);
				if( result.IsSuccess )
					result = AddDetailsGroupNode(key, DetailsParentNodeType.ApplicationTypeNode, activitiesFeesNodeID);
				if( result.IsSuccess )
					result = AddCodeViolationNode( key, 1, activitiesFeesNodeID );
				return result;
			}	
			catch (Exception exc)
			{
				OpenErrorBox(exc);
				return result;
			}
		}

		private Result AddProcessStatesNode(int key, string nodeID)
		{
			Result result = Result.Success;
			try
			{
				if (CurrentUser.HasAccess(EditProcessStateAccessID))
				{
					TreeNodeWeb node = new TreeNodeWeb("IPS_" + nodeID.Substring(5, nodeID.IndexOf("@")-5) + "@PS", "Milestones");
					node.IconUrl = "none";
					Page.AddCommand(new CmdAddTreeNode( m_PROCESSMANAGER_TREE_ID, nodeID, node, true));
					IApplicationProcessStateCollection objAppProStateCollection = (IApplicationProcessStateCollection)NewComponent("Welririx.CDR.Use.ApplicationProcessStateCollection");
					objAppProStateCollection.ApplicationType = key;
					result = objAppProStateCollection.Load();
					if (result.IsNoDataFound) 
						Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "IPS_" + nodeID.Substring(5, nodeID.IndexOf("@")-5) + "@PS"));
					MenuCommandCollection mnuCmdColl = new MenuCommandCollection();
					mnuCmdColl.Add(new MenuCommand("Create a Milestone", "OnCreateProcessState"));
					CmdAddTreeContextMenuCommands cmdProcesState = new CmdAddTreeContextMenuCommands(m_PROCESSMANAGER_TREE_ID, 
						"IPS_" + nodeID.Substring(5, nodeID.IndexOf("@")-5) + "@PS", true, mnuCmdColl);
					Page.AddCommand(cmdProcesState);
				}
				return result;
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
				return result;
			}
		}

		private Result AddFeesNode(int key, string nodeID, DetailsParentNodeType FeeNodeType)
		{
			Result result = Result.Success;
			string nextNodeID = "";
			try
			{
				if (CurrentUser.HasAccess(EditFeeTypeAccessID))
				{
					if (nodeID.StartsWith("CAF"))
					{
						nextNodeID = "AF_" + nodeID.Substring(4);
					}
					else
					{
						nextNodeID = "PF_" + nodeID.Substring(3) + "*" + key + "@AT";
					}
					TreeNodeWeb node = new TreeNodeWeb(nextNodeID, "Fees");
					node.IconUrl = "none";
					Page.AddCommand(new CmdAddTreeNode( m_PROCESSMANAGER_TREE_ID, nodeID, node, true));
					Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, nextNodeID));
					// The four entries are combined with +=, so all four are attempted even if an
					// earlier one fails, unlike the chain in AddActivitiesFeesNode.
					result += AddInitialDepositNode(key, FeeNodeType, nextNodeID);
					result += AddAdditionalDepositNode(key, FeeNodeType, nextNodeID);
					result += AddAtCostNode(key, FeeNodeType, nextNodeID);
					result += AddRegularNode(key, FeeNodeType, nextNodeID);
				}
				return result;
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
				return result;
			}
		}

		private Result PopulateApplicationType(string nodeID)
		{
			Result result = Result.Success;
			try
			{
				int curKey_AT = -1;
				string s = nodeID.Substring(5, nodeID.LastIndexOf("@AT")-5);
				curKey_AT = Int32.Parse(s);
				IApplicationType obj = (IApplicationType)NewComponent( ApplicationTypeMoniker, CurrentUser );
				if (obj == null) 
				{
					throw new Exception("Failed to create ApplicationType component.");
				}
				obj.ApplicationTypeKey = curKey_AT;
				result = obj.Load();
				if (!result.IsSuccess || result == Result.NoDataFound)
				{
					throw new ResultException("Unable to load application type for node", result);
				}
				// Both branches are always added, but the second assignment replaces the first, so
				// only the Milestones step's Result is returned.
				result = AddActivitiesFeesNode(curKey_AT, nodeID);
				result = AddProcessStatesNode(curKey_AT, nodeID);
				return result;
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
				return result;
			}
		}

		private Result PopulateApplicationTypesChildNodes(string nodeID)
		{
			Result result = Result.Success;
			try
			{
				// The reset is queued before any of the commands that add this node's children.
				Page.AddCommand( new CmdResetNode( m_PROCESSMANAGER_TREE_ID, nodeID));
				if (nodeID.StartsWith("TYPE_"))
				{
					return (PopulateApplicationType(nodeID));
				}
				else
				{
					int applicationTypeCategoryKey = 0;
					if (nodeID == m_APPLICATIONTYPES_ID)
						applicationTypeCategoryKey = 1;
					else
						applicationTypeCategoryKey = Int32.Parse(nodeID.Substring(0,nodeID.LastIndexOf("@AT")));
					return (PopulateApplicationCategory(applicationTypeCategoryKey, nodeID));				
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
				return result;
			}
		}
		#endregion
	}
}
