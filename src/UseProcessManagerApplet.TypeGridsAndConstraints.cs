/*
 * Handles tree-node selections in a process manager screen and the saving of edited constraint
 * grids. The Load*Grid handlers parse the selected node's ID for keys, then reuse or create a
 * collection component held in CompList under a member ID. They load it and swap a grid user
 * control into the "uccTypes" area. The constraints grid gets one row per constraint, with a
 * setting drop-down whose choices SetEditOptions picks. OnUpdateConstraint reads the edited rows
 * back and saves each one inside a named transaction. It then refills the grid through
 * LoadConstraintsGrid without swapping the view.
 */
using CDRCommonApplet;
using System;
using System.Web.UI;
using Welririx.Security;
using System.Web;
using Welririx.Core;
using Welririx.Core.Business;
using System.Data;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;
using System.Collections.Specialized;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Schema;
using Welririx.Core.Data;

namespace Welririx.CDR.Use
{
	public partial class UseProcessManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
	{
		/// <summary>
		/// Returns the result of PopulateApplicationTypesChildNodes, or Success when the tree state
		/// is missing or an exception is caught and shown. The NodeId argument is not read.
		/// </summary>
		public Welririx.Core.Result GetApplicationTypesChildNodes(string NodeId)
		{
			Welririx.Core.Result res = Welririx.Core.Result.Success;
			try
			{
				// The node to expand is taken from the tree's saved selection state
				// (ActionNodeId), not from the argument.
				TreeSelectionState _TreeSelectionState = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (_TreeSelectionState != null)
                {
                    string actionNodeId = _TreeSelectionState.ActionNodeId;
                    res = PopulateApplicationTypesChildNodes(actionNodeId);
                }
			}
			catch(Exception ex)
			{
				this.OpenErrorBox(ex);
			}
			return res;
		}

		/// <summary>
		/// bHandled is set to true before any work, so callers see the event as handled even when
		/// loading fails. Nodes without the "PSI_" prefix fall back to the application types grid.
		/// </summary>
		public void LoadInspectionsGrid(string nodeID, out bool bHandled)
		{
			bHandled = true;
			try
			{
				if (nodeID.StartsWith("PSI_"))
				{
					// oApplType is read from CompList without a null check, so the application
					// type component must already be registered under m_AppTypeCompId.
					IApplicationType oApplType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
					IInspectionTypeCollection oInspectionTypes = (IInspectionTypeCollection)CompList.GetByID(m_InspTypeCollCompId);
					// The collection component is reused across selections. Clearing it drops rows
					// from the previous node before Load refills it.
					if (oInspectionTypes != null)
					{
						oInspectionTypes.Clear();
					}
					else
					{
                        oInspectionTypes = (IInspectionTypeCollection)ServerApplication.NewComponent("Welririx.CDR.Use.InspectionTypeCollection", null, CurrentUser);
						CompList.Add(oInspectionTypes, m_InspTypeCollCompId);
					}
					if (oInspectionTypes != null)
					{
						SaveStateValue("PROCESSSTATE", "Inspections");
						// The application type is the text between the four-character prefix and
						// the last "@". For "PSI_12@AB5", the "@" is at index 6, so Substring(4,
						// 2) gives 12.
						oInspectionTypes.ApplicationType = int.Parse(nodeID.Substring(4, nodeID.LastIndexOf("@") - 4));
						// The add-on state is read only when something follows the two characters
						// after the last "@". For "PSI_12@AB5" (length 10), 6 < 7 holds and
						// Substring(9) gives 5. "PSI_12@AB" falls back to 1.
						if (nodeID.LastIndexOf("@") < (nodeID.Length - 3))
							oInspectionTypes.AddOnProcessState = int.Parse(nodeID.Substring(nodeID.LastIndexOf("@") + 3));
						else
							oInspectionTypes.AddOnProcessState = 1; //Default
						// The shared application type component is given the node's application
						// type, whose milestones the add-on milestone picker lists.
						oApplType.ApplicationTypeKey = oInspectionTypes.ApplicationType;
						// Load runs before SwapView, so the grid control finds the collection
						// already filled when it binds.
						oInspectionTypes.Load();
						CmdSwapView csvInspectionTypes;
						SwapView("uccTypes", PagePath + "/UseInspectionTypesGrid.ascx", out csvInspectionTypes);
					}
					else
						OpenMessageBox("Failed to create InspectionTypeCollection component.");
				}
				else
				{
					CmdSwapView csvAppTypes;
					SwapView("uccTypes", PagePath + "/UseApplicationTypesGrid.ascx", out csvAppTypes);
				}
			}
			catch(Exception ex)
			{
				OpenErrorBox(ex);
			}
		}

		/// <summary>
		/// Follows the same flow as LoadInspectionsGrid for "PSR_" nodes. Here the add-on state
		/// starts right after the last "@" instead of two characters later.
		/// </summary>
		public void LoadReviewsGrid(string nodeID, out bool bHandled)
		{
			bHandled = true;
			try
			{
				if (nodeID.StartsWith("PSR_"))
				{
					IApplicationType oApplType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
					IReviewTypeCollection oReviewTypes = (IReviewTypeCollection)CompList.GetByID(m_ReviewTypeCollCompId);
					if (oReviewTypes != null)
					{
						oReviewTypes.Clear();
					}
					else
					{
						oReviewTypes = (IReviewTypeCollection)ServerApplication.NewComponent("Welririx.CDR.Use.ReviewTypeCollection", null, CurrentUser);
						CompList.Add(oReviewTypes, m_ReviewTypeCollCompId);
					}
					if (oReviewTypes != null)
					{
						SaveStateValue("PROCESSSTATE", "Reviews");
						oReviewTypes.ApplicationType = int.Parse(nodeID.Substring(4, nodeID.LastIndexOf("@") - 4));
						// For "PSR_7@3", the "@" is at index 5 and the length is 7, so 5 < 6 holds
						// and Substring(6) gives 3. For "PSR_7@", nothing follows the "@", so the
						// default of 1 is used.
						if (nodeID.LastIndexOf("@") < (nodeID.Length - 1))
							oReviewTypes.AddOnProcessState = int.Parse(nodeID.Substring(nodeID.LastIndexOf("@") + 1));
						else
							oReviewTypes.AddOnProcessState = 1; //Default
						oApplType.ApplicationTypeKey = oReviewTypes.ApplicationType;
						oReviewTypes.Load();
						CmdSwapView csvReviewTypes;
						SwapView("uccTypes", PagePath + "/UseReviewTypesGrid.ascx", out csvReviewTypes);
					}
					else
						OpenMessageBox("Failed to create ReviewTypeCollection component.");
				}
				else
				{
					CmdSwapView csvAppTypes;
					SwapView("uccTypes", PagePath + "/UseApplicationTypesGrid.ascx", out csvAppTypes);
				}
			}
			catch(Exception ex)
			{
				OpenErrorBox(ex);
			}
		}

		/// <summary>
		/// Follows the same flow as LoadInspectionsGrid for "PSC_" nodes, with the same
		/// two-character skip after the last "@".
		/// </summary>
		public void LoadConditionsGrid(string nodeID, out bool bHandled)
		{
			bHandled = true;
			try
			{
				if (nodeID.StartsWith("PSC_"))
				{
					IApplicationType oApplType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
					IConditionTypeCollection oConditionTypes = (IConditionTypeCollection)CompList.GetByID(m_ConditionTypeCollCompId);
					if (oConditionTypes != null)
					{
						oConditionTypes.Clear();
					}
					else
					{
						oConditionTypes = (IConditionTypeCollection)ServerApplication.NewComponent("Welririx.CDR.Use.ConditionTypeCollection", null, CurrentUser);
						CompList.Add(oConditionTypes, m_ConditionTypeCollCompId);
					}
					if (oConditionTypes != null)
					{
						SaveStateValue("PROCESSSTATE", "Conditions");
						oConditionTypes.ApplicationType = int.Parse(nodeID.Substring(4, nodeID.LastIndexOf("@") - 4));
						if (nodeID.LastIndexOf("@") < (nodeID.Length - 3))
							oConditionTypes.AddOnProcessState = int.Parse(nodeID.Substring(nodeID.LastIndexOf("@") + 3));
						else
							oConditionTypes.AddOnProcessState = 1; //Default
						oApplType.ApplicationTypeKey = oConditionTypes.ApplicationType;
						oConditionTypes.Load();
						CmdSwapView csvConditionTypes;
						SwapView("uccTypes", PagePath + "/UseConditionTypesGrid.ascx", out csvConditionTypes);
					}
					else
						OpenMessageBox("Failed to create ConditionTypeCollection component.");
				}
				else
				{
					CmdSwapView csvAppTypes;
					SwapView("uccTypes", PagePath + "/UseApplicationTypesGrid.ascx", out csvAppTypes);
				}
			}
			catch(Exception ex)
			{
				OpenErrorBox(ex);
			}
		}

		/// <summary>
		/// Fills a grid control that was just swapped in. Each row keeps the constraint,
		/// application type and milestone keys in cells that OnUpdateConstraint later parses to
		/// reload the constraint. A null collection or grid adds nothing.
		/// </summary>
		private void LoadConstraintsGridData(Grid gConstraints, IConstraintCollection constraintsToLoad)
		{
			if (constraintsToLoad != null)
			{
				if (gConstraints != null)
				{
					foreach(IConstraint oCon in constraintsToLoad)
					{
						ListDictionary _EditOptions = new ListDictionary();
						string buildRow = gConstraints.AddRow();
						gConstraints.SetCellData(buildRow, "gcConstraint", oCon.ConstraintName);
						gConstraints.SetCellData(buildRow, "gcConstraintKey", oCon.ConstraintKey);
						gConstraints.SetCellData(buildRow, "gcApplTypeKey", oCon.ApplicationTypeKey.ApplicationTypeKey);
						gConstraints.SetCellData(buildRow, "gcMilestoneKey", oCon.Milestone.ProcessStateKey);
						SetEditOptions(ref _EditOptions, oCon, false);
						// The option values match the names of the setting enum, so
						// Setting.ToString() preselects the current setting in the drop-down.
						gConstraints.SetCellValueList(buildRow, "gcSetting", _EditOptions, oCon.Setting.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Does the same row building as the Grid overload, against posted grid state. This is used
		/// when the view is not swapped and the existing grid is refreshed in place.
		/// </summary>
		private void LoadConstraintsGridData(GridState gsConstraints, IConstraintCollection constraintsToLoad)
		{
			if (constraintsToLoad != null)
			{
				if (gsConstraints != null)
				{
					foreach(IConstraint oCon in constraintsToLoad)
					{
						ListDictionary _EditOptions = new ListDictionary();
						string buildRow = gsConstraints.AddRow();
						gsConstraints.SetCellData(buildRow, "gcConstraint", oCon.ConstraintName);
						gsConstraints.SetCellData(buildRow, "gcConstraintKey", oCon.ConstraintKey);
						gsConstraints.SetCellData(buildRow, "gcApplTypeKey", oCon.ApplicationTypeKey.ApplicationTypeKey);
						gsConstraints.SetCellData(buildRow, "gcMilestoneKey", oCon.Milestone.ProcessStateKey);
						SetEditOptions(ref _EditOptions, oCon, false);
						gsConstraints.SetCellValueList(buildRow, "gcSetting", _EditOptions, oCon.Setting.ToString());
					}
				}
			}
		}

		/// <summary>
		/// swapView chooses the target. True swaps in the constraints control and fills the new
		/// Grid. False clears and refills the GridState that is already on the page, which is the
		/// path OnUpdateConstraint takes.
		/// </summary>
		public void LoadConstraintsGrid(string nodeID, bool swapView, out bool bHandled)
		{
            bHandled = true;

			try
			{
				// The collection is cleared or created before the node ID is inspected, so both
				// branches below start from an empty collection.
				IConstraintCollection oConstraints = (IConstraintCollection)CompList.GetByID(m_ConstriantsCollCompId);
				if (oConstraints != null)
				{
					oConstraints.Clear();
				}
				else
				{
                    oConstraints = (IConstraintCollection)ServerApplication.NewComponent("Welririx.CDR.Use.ConstraintCollection", null, CurrentUser);
					CompList.Add(oConstraints, m_ConstriantsCollCompId);
				}

				if (nodeID.StartsWith("PSCS_"))
				{
					if (oConstraints != null)
					{
						// "PSCS_" nodes load by milestone with the application type fixed at 1.
						// Only the text after the last "@" is parsed: "PSCS_XXXX@4" gives
						// milestone 4.
						oConstraints.ApplicationTypeKey = 1;
						oConstraints.Milestone = int.Parse(nodeID.Substring(nodeID.LastIndexOf("@") + 1));
						oConstraints.Load();
						if (swapView)
						{
							CmdSwapView csvAppTypes;
							SwapView("uccTypes", PagePath + "/UseConstraintsGrid.ascx", out csvAppTypes);
							Grid gConstraints = (Grid)FindControl("gConstraintsGrid");
							if (gConstraints != null)
							{
								LoadConstraintsGridData(gConstraints, oConstraints);
								// The sort is set on the Grid only. The GridState path keeps
								// whatever sort the grid already has.
								gConstraints.SortColumn = "gcConstraint";
								gConstraints.SortAscending = true;
							}
							else
								OpenMessageBox("Failed to find Constraints grid.");
						}
						else
						{
							GridState gsConstraints = (GridState)GetControlValueContaining("gConstraintsGrid");
							if (gsConstraints != null)
							{
								gsConstraints.ClearData();
								LoadConstraintsGridData(gsConstraints, oConstraints);
							}
							else
								OpenMessageBox("Failed to find Constraints grid.");
						}
					}
					else
						OpenMessageBox("Failed to create ConstraintsCollection component.");
				}
				else
				{
					// Any node without the "PSCS_" prefix is treated as a six-character prefix
					// followed by the application type, with the milestone fixed at 1.
					if (oConstraints != null)
					{
						// For "CSCAT_15@AT", the "@" is at index 8, so Substring(6, 2) gives "15".
						string appTypeStr = nodeID.Substring(6, nodeID.LastIndexOf("@") - 6);
						oConstraints.ApplicationTypeKey = int.Parse(appTypeStr);
						oConstraints.Milestone = 1;
						oConstraints.Load();
						if (swapView)
						{
							CmdSwapView csvAppTypes;
							SwapView("uccTypes", PagePath + "/UseConstraintsGrid.ascx", out csvAppTypes);
							Grid gConstraints = (Grid)FindControl("gConstraintsGrid");
							if (gConstraints != null)
							{
								LoadConstraintsGridData(gConstraints, oConstraints);
								gConstraints.SortColumn = "gcConstraint";
								gConstraints.SortAscending = true;
							}
							else
								OpenMessageBox("Failed to find Constraints grid.");
						}
						else
						{
							GridState gsConstraints = (GridState)GetControlValueContaining("gConstraintsGrid");
							if (gsConstraints != null)
							{
								gsConstraints.ClearData();
								// Unlike the milestone branch, a missing grid state here is passed
								// over without a message.
								LoadConstraintsGridData(gsConstraints, oConstraints);
							}
						}
					}
					else
						OpenMessageBox("Failed to create ConstraintsCollection component.");
				}
			}
			catch(Exception ex)
			{
				OpenErrorBox(ex);
			}
		}

		/// <summary>
		/// Fills _EditOptions with display text as keys and setting names as values. The choices
		/// depend on the constraint's control type. Both callers in this document pass bInStart as
		/// false, so the options guarded by !bInStart are always added.
		/// </summary>
		private void SetEditOptions(ref ListDictionary _EditOptions, IConstraint oCon, bool bInStart)
		{
			switch(oCon.ConstraintControlType)
			{
				case CDRConstraintControlEnum.Checkbox:
					// A checkbox constraint whose application type uses the ParcelAccess
					// configuration is offered only "Required".
					if (oCon.ApplicationTypeKey.AccountTypeConfiguration != CDRAccountTypeConfiguration.ParcelAccess)
					{
						_EditOptions.Add("Default Available", "Default");
						if (!bInStart)
							_EditOptions.Add("Display Only", "DisplayOnly");
						_EditOptions.Add("Not Present", "NotPresent");
					}
					_EditOptions.Add("Required", "Required");
					break;
				case CDRConstraintControlEnum.Date:
					_EditOptions.Add("Default Available", "Default");
					_EditOptions.Add("Required", "Required");
					_EditOptions.Add("Display Only", "DisplayOnly");
					if (!bInStart)
						_EditOptions.Add("Not Present", "NotPresent");
					break;
				case CDRConstraintControlEnum.DateSetter:
					_EditOptions.Add("Default Available", "Default");
					_EditOptions.Add("Required", "Required");
					_EditOptions.Add("Display Only", "DisplayOnly");
					if (!bInStart)
						_EditOptions.Add("Not Present", "NotPresent");
					break;
				// These three control types offer "Available" in addition to the four common
				// settings.
				case CDRConstraintControlEnum.DatePickerTextBox:
					_EditOptions.Add("Default", "Default");
					_EditOptions.Add("Required", "Required");
					_EditOptions.Add("Display Only", "DisplayOnly");
					_EditOptions.Add("Not Present", "NotPresent");
					_EditOptions.Add("Available", "Available");
					break;
				case CDRConstraintControlEnum.Lookup:
					_EditOptions.Add("Default", "Default");
					_EditOptions.Add("Required", "Required");
					_EditOptions.Add("Display Only", "DisplayOnly");
					_EditOptions.Add("Not Present", "NotPresent");
					_EditOptions.Add("Available", "Available");
					break;
				case CDRConstraintControlEnum.TextBox:
					_EditOptions.Add("Default", "Default");
					_EditOptions.Add("Required", "Required");
					_EditOptions.Add("Display Only", "DisplayOnly");
					_EditOptions.Add("Not Present", "NotPresent");
					_EditOptions.Add("Available", "Available");
					break;
				case CDRConstraintControlEnum.DatePickerLabel:
					// The display text differs, but the stored value is still "Default", so it
					// maps back to CDRConstraintsEnum.Default on save.
					_EditOptions.Add("Default Display Only", "Default");
					_EditOptions.Add("Not Present", "NotPresent");
					break;
				default:
					_EditOptions.Add("Default Available", "Default");
					_EditOptions.Add("Required", "Required");
					_EditOptions.Add("Display Only", "DisplayOnly");
					_EditOptions.Add("Not Present", "NotPresent");
					break;
			}
		}



		/// <summary>
		/// Returns an error Result with code 100 if the collection is not in CompList, or if the
		/// grid state is missing or has no updated rows. Otherwise it returns the combined results
		/// of the row updates and the reload.
		/// </summary>
		public Result OnUpdateConstraint()
		{
						Result res = Result.Success;
			try
			{
				IConstraintCollection oConstraintList = (IConstraintCollection)CompList.GetByID(m_ConstriantsCollCompId);
				if (oConstraintList == null)
					return new Result(100L, ResultSeverity.Error, "Could not load Constraint Collection from component list.");

                // A single Constraint component is reused for every updated row. Its keys are
                // overwritten from each row before LoadByKey refreshes the rest of its properties.
                IConstraint oConstraintComponent = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.Use.Constraint", null, CurrentUser);
                
                if (oConstraintComponent != null)
				{
					GridState gsDialog = (GridState)GetControlValueContaining("gConstraintsGrid");
					if (gsDialog == null || gsDialog.UpdatedRows.Count == 0)
						return new Result(100L, ResultSeverity.Error, "Could not find grid or updated rows in control list");
					
					// Loop through each updated row 
					try
					{
						foreach (GridState.GridRow updatedRow in gsDialog.UpdatedRows)
						{
							// After a row fails, res stays unsuccessful, so the remaining rows are
							// skipped, though the loop still runs to the end.
							if (res.IsSuccess)
							{
								oConstraintComponent.ConstraintName = updatedRow.Cells["gcConstraint"].Value.ToString();
								oConstraintComponent.ConstraintKey = int.Parse(updatedRow.Cells["gcConstraintKey"].Value.ToString());
								// The application type and milestone are loaded before the
								// constraint itself. The cascade check later reads
								// Milestone.DisplayOrder and Milestone.ApplicationType.
								oConstraintComponent.ApplicationTypeKey.ApplicationTypeKey = int.Parse(updatedRow.Cells["gcApplTypeKey"].Value.ToString());
								oConstraintComponent.ApplicationTypeKey.LoadByKey();
								oConstraintComponent.Milestone.ProcessStateKey = int.Parse(updatedRow.Cells["gcMilestoneKey"].Value.ToString());
								oConstraintComponent.Milestone.LoadByKey();
								//This will populate the rest of the properties for this constraint.
								res = oConstraintComponent.LoadByKey();
								// A row whose constraint is not found is passed over without
								// saving.
								if (res.IsSuccess && !res.IsNoDataFound)
								{
									// Retrieve values from row and put in  component
									switch (updatedRow.Cells["gcSetting"].Value.ToString())
									{
										// A setting value outside these five cases leaves the
										// Setting that LoadByKey loaded.
										case "Default":
											oConstraintComponent.Setting = CDRConstraintsEnum.Default;
											break;
										case "Available":
											oConstraintComponent.Setting = CDRConstraintsEnum.Available;
											break;
										case "Required":
											oConstraintComponent.Setting = CDRConstraintsEnum.Required;
											break;
										case "DisplayOnly":
											oConstraintComponent.Setting = CDRConstraintsEnum.DisplayOnly;
											break;
										case "NotPresent":
											oConstraintComponent.Setting = CDRConstraintsEnum.NotPresent;
											break;
									}
									// Update values in database
									res = oConstraintComponent.BeginTransaction("OnEditConstraint");
									if (res.IsSuccess)
									{
										res = oConstraintComponent.Update();
										if (res.IsSuccess)
										{
											// Only a milestone with key above 1 and a positive
											// display order pushes its setting to later
											// milestones. The cascade runs before commit, and its
											// failure rolls back this constraint's update.
											if(oConstraintComponent.Milestone.ProcessStateKey > 1 && oConstraintComponent.Milestone.DisplayOrder>0)
											{
												res = setCascadingMilestone(oConstraintComponent);	
                                            }
                                            if (res.IsSuccess) {
                                                res = oConstraintComponent.CommitTransaction("OnEditConstraint");

                                            }
                                            else
                                            {
                                                oConstraintComponent.RollBackTransaction("OnEditConstraint");
                                                OpenMessageBox("Update failed on cascading milestones. Constraint cannot be updated.");
                                            }
                                        
                                        }
										else
										{
											oConstraintComponent.RollBackTransaction("OnEditConstraint");
											OpenMessageBox("Update failed. Constraint cannot be updated.");
										}
									}
								}
							}
						}
						// Reload constraints after edit; a failed row stays reported
						res += oConstraintList.Load();
						bool bHandled;
						// The reload node is built from the last processed row. An application
						// type above 1 produces a "CSCAT_<key>@AT" ID for the application-type
						// branch, and anything else produces a "PSCS_" ID with the milestone key
						// after the "@".
						if (oConstraintComponent.ApplicationTypeKey.ApplicationTypeKey > 1)
							LoadConstraintsGrid("CSCAT_" + oConstraintComponent.ApplicationTypeKey.ApplicationTypeKey + "@AT", false, out bHandled);
						else
							LoadConstraintsGrid("PSCS_XXXX@" + oConstraintComponent.Milestone.ProcessStateKey, false, out bHandled);
					}
					catch(Exception ex)
					{
						OpenErrorBox(ex);
					}
				}
			}
			catch(Exception ex)
			{
				OpenErrorBox(ex);
			}
			return res;
		}

		/// <summary>
		/// Copies the given constraint's Setting to every constraint with the same control type on
		/// later milestones of the same application type. It sums the update results, so the
		/// returned Result reflects every update.
		/// </summary>
		public Result setCascadingMilestone(IConstraint oConstraintComp)
		{
			Result res = Result.Success;
			IConstraintCollection oCons = (IConstraintCollection)ServerApplication.NewComponent("Welririx.CDR.Use.ConstraintCollection",CurrentUser);
			if(oCons != null)
			{
				DBOperativeCollection dbParms = new DBOperativeCollection();
				dbParms.Add (new IDOperativeByCommonID("CDR.Use","Constraint.Milestone.ApplicationType.ApplicationTypeKey",ComparisonOperator.Equal,oConstraintComp.Milestone.ApplicationType.ApplicationTypeKey));
				// "Later" means a DisplayOrder strictly greater than this constraint's milestone.
				// For display order 2, only milestones ordered 3 and above are changed.
				dbParms.Add (new IDOperativeByCommonID("CDR.Use","Constraint.Milestone.DisplayOrder",ComparisonOperator.GreaterThan,oConstraintComp.Milestone.DisplayOrder));
				dbParms.Add (new IDOperativeByCommonID("CDR.Use","Constraint.ConstraintControlType",ComparisonOperator.Equal,oConstraintComp.ConstraintControlType));
				res = oCons.Load(dbParms);
				// When no matching constraints are found, nothing is updated and the load result
				// is returned.
				if(res.IsSuccess && !res.IsNoDataFound)
				{
					foreach(IConstraint constraint in oCons)
					{
						constraint.Setting = oConstraintComp.Setting;
						res += constraint.Update();
					}
				}
			}
			return res;
		}
	}
}
