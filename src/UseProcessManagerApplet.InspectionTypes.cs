/*
 * Event handlers on the process manager applet for setting up inspection types and condition
 * types. OnCreateInspectionType turns each row added to the inspection type grid into a new
 * inspection type. It skips duplicates, resolves linked process state and fees, and saves each
 * type in a transaction together with its access group. UpdateInspectionTypeAccessGroup keeps the
 * per-type access group in line with a type's code, keyed by the path "Application
 * Types/{type}/Inspection/{Code}/{Code}". OnDeleteConditionType deletes a condition type only when
 * nothing references it. OnConditionFormulaRule and ConditionFormulaPopupClosed share the
 * SessionPopupSource session entry, so the popup's chosen formula goes back to the control that
 * opened it.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.CDR;
using Welririx.CDR.Use;
using CDRCommonApplet;

namespace Welririx.CDR.Use
{
	public partial class UseProcessManagerApplet : CDRProcessManagerAppletBase
	{
		/// <summary>
		/// Returns the result of the last step run. Once a row ends with a non-success result,
		/// later rows are skipped, but the loop still finishes and the grid is refreshed.
		/// </summary>
		public Result OnCreateInspectionType()
		{
			Result result = Result.Success;
			// These four locals collect the fee code and description cells of the current row. The
			// fee is only looked up after every cell has been read, so they are reset for each
			// row.
			string feeCode = "";
			string feeDescription = "";
			string reInspFeeCode = "";
			string reInspDescription = "";
			try{
				// The cached collection supplies the application type and a default add-on process
				// state, and it receives each type that is saved.
				IInspectionTypeCollection inspectionTypeCol = (IInspectionTypeCollection)CompList.GetByID(m_InspTypeCollCompId);
				if(inspectionTypeCol == null){
					return new Result(100,ResultSeverity.Error,"Could not load Inspection Type Collection from component list.");
				}
				int applicationType = inspectionTypeCol.ApplicationType;
				// This first component only guards the block below. Each grid row gets its own
				// fresh component inside the loop.
				IInspectionType newInspectionType = (IInspectionType)ServerApplication.NewComponent("Welririx.CDR.Use.InspectionType",null,CurrentUser);
				GridState gridState;
				GridState.GridRow gridStateRow;
				string col;
				if(newInspectionType != null){
					gridState = (GridState)GetControlValueContaining("gridInspectionTypes");
					// With no added rows, nothing is created and an error result is returned.
					if(gridState == null || gridState.AddedRows.Count == 0){
						return new Result(100,ResultSeverity.Error,"Could not find grid or grids added rows in control list");
					}
					try{
						foreach (GridState.GridRow gridStateRow_loopVariable in gridState.AddedRows)
						{
							gridStateRow = gridStateRow_loopVariable;
							// A failed row leaves result unsuccessful, so this check skips every
							// row after it.
							if(result.IsSuccess){
								newInspectionType = (IInspectionType)ServerApplication.NewComponent("Welririx.CDR.Use.InspectionType",null,CurrentUser);
								feeCode = "";
								feeDescription = "";
								reInspFeeCode = "";
								reInspDescription = "";
								if(result.IsSuccess){
									foreach (GridState.GridCell gridcell in gridStateRow.Cells)
									{
										// Cells are matched on the end of their bind path. Only
										// the add-on process state code is matched exactly. Any
										// column not listed is set on the component by its bind
										// path.
										col = gridcell.Column.Bind;
										if(col.EndsWith("AddOnConditionFormula.HandlerDisplayName"))
										{
											newInspectionType.AddOnConditionFormula.HandlerDisplayName = (string)gridcell.Value;
										}
										else if(col.EndsWith("AddOnConditionFormula.HandlerKey"))
										{
											// An empty key cell leaves the key unchanged. Text
											// that is not a number makes int.Parse throw, which
											// the inner catch reports, and that stops all
											// remaining rows and skips the refresh.
											if(gridcell.Value.ToString().Length>0){
												newInspectionType.AddOnConditionFormula.HandlerKey = int.Parse(gridcell.Value.ToString());
											}
										}
										else if(col == "AddOnProcessState.Code")
										{
											newInspectionType.AddOnProcessState.Code = (string)gridcell.Value;
										}
										else if(col.EndsWith("MaximumInspectionFormula.HandlerKey"))
										{
											if(gridcell.Value.ToString().Length>0){
												newInspectionType.MaximumInspectionFormula.HandlerKey = int.Parse(gridcell.Value.ToString());
											}
										}
										else if(col.EndsWith("ReInspectionFeeFormula.HandlerDisplayName"))
										{
											newInspectionType.ReInspectionFeeFormula.HandlerDisplayName = (string)gridcell.Value;
										}
										else if(col.EndsWith("ReInspectionFeeFormula.HandlerKey"))
										{
											if(gridcell.Value.ToString().Length>0){
												newInspectionType.ReInspectionFeeFormula.HandlerKey = int.Parse(gridcell.Value.ToString());
											}
										}
										else if(col.EndsWith("MaximumInspectionFormula.HandlerDisplayName"))
										{
											newInspectionType.MaximumInspectionFormula.HandlerDisplayName = (string)gridcell.Value;
										}
										else if(col.EndsWith("MaximumInspectionFee.FeeTypeKey"))
										{
											if(gridcell.Value.ToString().Length>0){
												newInspectionType.MaximumInspectionFee.FeeTypeKey = int.Parse(gridcell.Value.ToString());
											}
										}
										else if(col.EndsWith("MaximumInspectionFee.FeeDescription"))
										{
											// The description is written to the fee library type
											// and also kept in a local, because after the cell
											// loop it decides whether the fee is looked up or
											// cleared.
											newInspectionType.MaximumInspectionFee.FeeLibraryType.FeeDescription = (string)gridcell.Value;
											feeDescription = (string)gridcell.Value;
										}
										else if(col.EndsWith("MaximumInspectionFee.FeeCode"))
										{
											newInspectionType.MaximumInspectionFee.FeeLibraryType.FeeCode = (string)gridcell.Value;
											feeCode = (string)gridcell.Value;
										}
										else if(col.EndsWith("ReInspectionFee.FeeTypeKey"))
										{
											if(gridcell.Value.ToString().Length>0){
												newInspectionType.ReInspectionFee.FeeTypeKey = int.Parse(gridcell.Value.ToString());
											}
										}
										else if(col.EndsWith("ReInspectionFee.FeeDescription"))
										{
											newInspectionType.ReInspectionFee.FeeLibraryType.FeeDescription = (string)gridcell.Value;
											reInspDescription = (string)gridcell.Value;
										}
										else if(col.EndsWith("ReInspectionFee.FeeCode"))
										{
											newInspectionType.ReInspectionFee.FeeLibraryType.FeeCode = (string)gridcell.Value;
											reInspFeeCode = (string)gridcell.Value;
										}
										else if(col.EndsWith("AssignmentGroupFormula.HandlerDisplayName"))
										{
											newInspectionType.AssignmentGroupFormula.HandlerDisplayName = (string)gridcell.Value;
										}
										else if(col.EndsWith("AssignmentGroupFormula.HandlerKey"))
										{
											if(gridcell.Value.ToString().Length>0){
												newInspectionType.AssignmentGroupFormula.HandlerKey = int.Parse(gridcell.Value.ToString());
											}
										}
										else if(col.EndsWith("ScheduleConditionFormula.HandlerDisplayName"))
										{
											newInspectionType.ScheduleConditionFormula.HandlerDisplayName = (string)gridcell.Value;
										}
										else if(col.EndsWith("ScheduleConditionFormula.HandlerKey"))
										{
											if(gridcell.Value.ToString().Length>0){
												newInspectionType.ScheduleConditionFormula.HandlerKey = int.Parse(gridcell.Value.ToString());
											}
										}
										else{
											newInspectionType.SetProperty(col,gridcell.Value);
										}
									}
									// A blank assignment group or schedule condition display name
									// falls back to handler key 1.
									if(newInspectionType.AssignmentGroupFormula.HandlerDisplayName.Trim()==""){
										newInspectionType.AssignmentGroupFormula.HandlerKey=1;
									}
									if(newInspectionType.ScheduleConditionFormula.HandlerDisplayName.Trim()==""){
										newInspectionType.ScheduleConditionFormula.HandlerKey=1;
									}
									// A collection-level add-on process state above 1 overrides
									// any key taken from the row.
									if(inspectionTypeCol.AddOnProcessState > 1){
										newInspectionType.AddOnProcessState.ProcessStateKey = inspectionTypeCol.AddOnProcessState;
									}

									// The application type is set and loaded first, because the
									// duplicate check below runs against it.
									newInspectionType.ApplicationType.ApplicationTypeKey = applicationType;
									newInspectionType.ApplicationType.LoadByKey();
									result = newInspectionType.LoadByID();
									// Any result other than NoDataFound shows the already-exists
									// message and the row is not added. Result keeps that value,
									// so a non-success lookup also stops later rows.
									if(!result.IsNoDataFound){
										OpenMessageBox("Inspection type " + newInspectionType.Code + " with Application type " + newInspectionType.ApplicationType.ApplicationType + " already exists.");
									}
									else{
										// A process state code is resolved within the same
										// application type. An empty code clears the linked state
										// so that no stale reference is saved.
										if(newInspectionType.AddOnProcessState.Code.Length>0){
											newInspectionType.AddOnProcessState.ApplicationType.ApplicationTypeKey = applicationType;
											newInspectionType.AddOnProcessState.ApplicationType.LoadByKey();
											newInspectionType.AddOnProcessState.Load();
										}
										else{
											newInspectionType.AddOnProcessState.Clear();
										}

										// The fee is resolved only when both its code and its
										// description were given. For example, a code of "A1" with
										// an empty description leaves the fee to be cleared below.
										if(feeCode.Length > 0 && feeDescription.Length > 0){
											newInspectionType.MaximumInspectionFee.ApplicationType.ApplicationTypeKey = applicationType;
											newInspectionType.MaximumInspectionFee.ApplicationType.LoadByKey();
											newInspectionType.MaximumInspectionFee.FeeLibraryType.CDRProductFamily= CDRProductFamily.CDRUse;
											newInspectionType.MaximumInspectionFee.FeeLibraryType.FeeCode = feeCode;
											newInspectionType.MaximumInspectionFee.FeeLibraryType.FeeDescription = feeDescription;
											// Before the fee library lookup, the product family is
											// fixed to CDRUse and the fee type key is set to 0.
											// Only the code and description from the row are kept.
											newInspectionType.MaximumInspectionFee.FeeLibraryType.FeeTypeKey = 0;
											newInspectionType.MaximumInspectionFee.FeeLibraryType.LoadByID();
											newInspectionType.MaximumInspectionFee.LoadByID();
										}

										if(reInspFeeCode.Length > 0 && reInspDescription.Length > 0){
											newInspectionType.ReInspectionFee.ApplicationType.ApplicationTypeKey = applicationType;
											newInspectionType.ReInspectionFee.ApplicationType.LoadByKey();
											newInspectionType.ReInspectionFee.FeeLibraryType.CDRProductFamily= CDRProductFamily.CDRUse;
											newInspectionType.ReInspectionFee.FeeLibraryType.FeeCode = reInspFeeCode;
											newInspectionType.ReInspectionFee.FeeLibraryType.FeeDescription = reInspDescription;
											newInspectionType.ReInspectionFee.FeeLibraryType.FeeTypeKey = 0;
											newInspectionType.ReInspectionFee.FeeLibraryType.LoadByID();
											newInspectionType.ReInspectionFee.LoadByID();
										}
										// Formulas with no display name and fees missing a code or
										// description are cleared before Add, so only complete
										// links are stored.
										if(newInspectionType.AddOnConditionFormula.HandlerDisplayName.Length==0)
											newInspectionType.AddOnConditionFormula.Clear();
										if(newInspectionType.MaximumInspectionFormula.HandlerDisplayName.Length==0)
											newInspectionType.MaximumInspectionFormula.Clear();
										if(feeCode.Length==0 || feeDescription.Length==0)
											newInspectionType.MaximumInspectionFee.Clear();
										if(reInspFeeCode.Length==0 || reInspDescription.Length==0)
											newInspectionType.ReInspectionFee.Clear();
										// Add runs only once the transaction has begun.
										// Creating the access group inside the same transaction
										// means a failure there rolls the new type back too.
										result = newInspectionType.BeginTransaction("OnCreateInspectionType");
										if(result.IsSuccess)
											result = newInspectionType.Add();
										if(result.IsSuccess){
											// The access group result is combined into the Add
											// result. A failure here rolls back the new inspection
											// type as well.
											result+=CreateInspectionTypeAccessGroup(ref newInspectionType);
											if(result.IsSuccess){
												result = newInspectionType.CommitTransaction("OnCreateInspectionType");
												if(result.IsSuccess){
													// Only after a successful commit is the form marked
													// clean and the type added to the cached collection,
													// so the screen shows only saved types.
													IsClean = true;
													inspectionTypeCol.Add(newInspectionType);
												}
											}
											else
												newInspectionType.RollBackTransaction("OnCreateInspectionType");
										}
										else
											newInspectionType.RollBackTransaction("OnCreateInspectionType");
									}
								}
							}
						}
						gridState.Refresh(true);	// refresh client copy to prevent row added dialog box
					}
					catch(Exception exc){
						OpenErrorBox(exc);
					}
				}
			}
			catch(Exception e){
				OpenErrorBox(e);
			}
			return result;
		}

		/// <summary>
		/// Gives a new inspection type the access group at ".../Inspection/{Code}/{Code}" when none
		/// exists yet, by copying the group of that application type's Inspection folder. If the
		/// folder lookup fails or returns 0, nothing is created and Success is returned. Exceptions
		/// go to an error box and are returned as a failure.
		/// </summary>
		private Result CreateInspectionTypeAccessGroup(ref IInspectionType InspectionType)
		{
			Result result = Result.Success;
			try{
				if (InspectionType != null)
				{
					Result accessResult = Result.Success;
					int newInspTypeAccessId = 0;

					InspectionType.ApplicationType.LoadByKey();
					// For application type "X" and code "C", the path is "CDR/Use/Application
					// Types/X/Inspection/C/C". A non-zero id means the group already exists and
					// nothing is created.
					newInspTypeAccessId = CurrentUser.GetAccessId("CDR/Use/Application Types/" + InspectionType.ApplicationType.ApplicationType + "/Inspection/" + InspectionType.Code + "/" + InspectionType.Code, ref accessResult);
					if(newInspTypeAccessId == 0){
						// existing Inspection type access not found - copy access group of Inspection folder from default IN
						int inspAccessId = CurrentUser.GetAccessId("CDR/Use/Application Types/" + InspectionType.ApplicationType.ApplicationType + "/Inspection/Inspection", ref accessResult);
						// accessResult here holds the outcome of the folder lookup. A failed
						// lookup or an id of 0 skips creation and leaves result as Success.
						if(accessResult.IsSuccess && inspAccessId > 0){
							IAccessItem accessItem = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");
							if(accessItem != null){
								accessItem.AccessId = inspAccessId;
								accessItem.LoadByKey();
								accessItem.AccessGroup.LoadByKey();
								// The new group is copied from the Inspection folder's group and
								// named after the type's code, using
								// m_InspTypeSourceAccessGroupKey as the source key.
								result = AddTypeAccessGroup(accessItem.AccessGroup.AccessGroupKey, m_InspTypeSourceAccessGroupKey, InspectionType.Code);
							}
						}
					}
				}
			}
			catch(Exception e){
				OpenErrorBox(e);
				result = new Result(100,ResultSeverity.Error,e.Message,e);
			}
			return result;
		}

		/// <summary>
		/// Loads the stored record under the passed type's key to get the persisted code and
		/// application type, then compares it with the passed object to decide whether to rename,
		/// replace, delete or create the access group.
		/// </summary>
		private Result UpdateInspectionTypeAccessGroup(ref IInspectionType InspectionType)
		{
			Result result = Result.Success;
			// The same accessResult is passed to both path lookups. After them it holds the
			// outcome of the lookup for the new code's path, and the unchanged-code branch below
			// tests that outcome.
			Result accessResult = Result.Success;
			try{
				if (InspectionType != null)
				{
					int existingInspTypeAccessId = 0;
					int newInspTypeAccessId = 0;
					int inspCount = 0;

					IInspectionType oldInspectionType = (IInspectionType)NewComponent("Welririx.CDR.Use.InspectionType");
					if(oldInspectionType != null){
						oldInspectionType.InspectionTypeKey = InspectionType.InspectionTypeKey;
						oldInspectionType.LoadByKey();

						existingInspTypeAccessId = CurrentUser.GetAccessId("CDR/Use/Application Types/" + oldInspectionType.ApplicationType.ApplicationType + "/Inspection/" + oldInspectionType.Code + "/" + oldInspectionType.Code, ref accessResult);
						newInspTypeAccessId = CurrentUser.GetAccessId("CDR/Use/Application Types/" + InspectionType.ApplicationType.ApplicationType + "/Inspection/" + InspectionType.Code + "/" + InspectionType.Code, ref accessResult);

						// Counts the types under the stored application type that have the old
						// code. The old group is deleted or renamed only when the count is exactly
						// 1. With two types coded "C", the count is 2, so the shared group is left
						// in place.
						foreach(IInspectionType inspType in oldInspectionType.ApplicationType.InspectionTypes){
							if(inspType.Code.CompareTo(oldInspectionType.Code)==0){
								inspCount++;
							}
						}

						// On a rename, an existing group for the new code wins and the old one is
						// deleted. Otherwise the old group is renamed, or, if it is shared or
						// missing, the Inspection folder's group is copied when that folder is found.
						if(oldInspectionType.Code.CompareTo(InspectionType.Code)!=0){
							if(newInspTypeAccessId>0){
								if(inspCount==1){
									// The new code already has a group, so the type takes it over
									// and the old group is deleted if no other type uses it.
									result+=DeleteTypeAccessGroup(existingInspTypeAccessId);
								}
							}
							else{
								if(existingInspTypeAccessId > 0 && inspCount == 1){
									//update
									result+=UpdateTypeAccessGroup(existingInspTypeAccessId,InspectionType.Code);
								}
								else{
									// existing subtype access not found - copy access group of Inspection folder from default IN
									int inspAccessId = CurrentUser.GetAccessId("CDR/Use/Application Types/" + InspectionType.ApplicationType.ApplicationType + "/Inspection/Inspection", ref accessResult);
									IAccessItem accessItem = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");
									// A copy is made only when the access item was created, the
									// folder lookup succeeded and the folder id is positive.
									// Otherwise result is left unchanged.
									if(accessItem != null && accessResult.IsSuccess && inspAccessId > 0){
										accessItem.AccessId = inspAccessId;
										accessItem.LoadByKey();
										accessItem.AccessGroup.LoadByKey();
										result+=AddTypeAccessGroup(accessItem.AccessGroup.AccessGroupKey, m_InspTypeSourceAccessGroupKey, InspectionType.Code);
									}
								}
							}
						}
						else{//If inspection updated successfully but access dint get created
							// With the code unchanged, a group is created only when the stored
							// path had no group and the new-path lookup returned this result code.
							if(accessResult.Code == 2934002 && existingInspTypeAccessId ==0){
								int inspAccessId = CurrentUser.GetAccessId("CDR/Use/Application Types/" + InspectionType.ApplicationType.ApplicationType + "/Inspection/Inspection", ref accessResult);
								IAccessItem accessItem = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");
								if(accessItem != null && accessResult.IsSuccess && inspAccessId > 0){
									accessItem.AccessId = inspAccessId;
									accessItem.LoadByKey();
									accessItem.AccessGroup.LoadByKey();
									result+=AddTypeAccessGroup(accessItem.AccessGroup.AccessGroupKey, m_InspTypeSourceAccessGroupKey, InspectionType.Code);
								}
							}
						}
					}
				}
			}
			catch(Exception e){
				OpenErrorBox(e);
				result = new Result(100,ResultSeverity.Error,e.Message,e);
			}
			return result;
		}

		/// <summary>
		/// Deletes the condition type whose key is first among the grid's deleted keys. Any other
		/// deleted keys are not handled.
		/// </summary>
		public Result OnDeleteConditionType()
		{
			Result result = Result.Success;

			try{
				//Get the Grid control
				GridState detailGrid = (GridState)GetControlValueContaining("gridConditionTypes");

				//Get key or return
				if(detailGrid==null || detailGrid.DeletedKeys.Count == 0){
					return new Result(100,ResultSeverity.Error,"Could not find grid or grids deleted keys in control list");
				}

				int conditionKey = (int)detailGrid.DeletedKeys[0];

				//Get the Condition type object
				IConditionType condType = (IConditionType)ServerApplication.NewComponent("Welririx.CDR.Use.ConditionType",null,CurrentUser);
				//Check if the condition has been used.
				IConditionCollection condColl = (IConditionCollection)ServerApplication.NewComponent("Welririx.CDR.Use.ConditionCollection",null,CurrentUser);
				//Check if the condition in process states is being used.
				IProcessStateConditionStatusCheckCollection condColl2 = (IProcessStateConditionStatusCheckCollection)ServerApplication.NewComponent("Welririx.CDR.Use.ProcessStateConditionStatusCheckCollection",null,CurrentUser);
				bool isInUse = false;
				IConditionTypeCollection condTypeColl;

				// If any of the three components could not be created, nothing is deleted and
				// Success is returned.
				if(condType != null && condColl != null && condColl2 != null){
					condType.ConditionTypeKey = conditionKey;
					result = condType.LoadByKey();
					// The type must load with data before its use is checked. Otherwise the
					// not-found message is shown.
					if(result.IsSuccess && result != Result.NoDataFound){
						condColl.ConditionType = condType.ConditionTypeKey;
						result = condColl.Load();
						// The type counts as in use if any condition references it. Process state
						// condition status checks are queried only when no condition was found.
						if(result.IsSuccess && !result.IsNoDataFound){
							isInUse = true;
						}
						else if(result.IsSuccess){
							condColl2.ConditionType = condType.ConditionTypeKey;
							result = condColl2.Load();
							if(result.IsSuccess && !result.IsNoDataFound){
								isInUse = true;
							}
						}
						// The else branch below runs both when a reference was found and when
						// either load did not succeed. In both cases it shows the in-use message
						// and refreshes the grid.
						if(!isInUse && result.IsSuccess){
							//Start Transaction
							result = condType.BeginTransaction();
							if(result.IsSuccess){
								try{
									//Delete relevant data
									result = condType.Delete();
									if(result.IsSuccess){
										result = condType.CommitTransaction();

										// The cached collection is updated only after a successful
										// commit, so the screen matches what was deleted.
										condTypeColl = (IConditionTypeCollection)CompList.GetByID(m_ConditionTypeCollCompId);
										if(result.IsSuccess && condTypeColl != null){
											IsClean = true;
											// The collection removal result replaces the commit
											// result as the method's return value.
											result = condTypeColl.RemoveByKey(conditionKey);
										}
									}
									else{
										condType.RollBackTransaction();
									}
								}
								catch(Exception e){
									// An exception during delete or commit rolls back the
									// transaction. Result keeps the value it had before the
									// exception.
									condType.RollBackTransaction();
									OpenErrorBox(e);
								}
							}
						}
						else{
							OpenMessageBox(condType.Code + " is In Use.");
							detailGrid.Refresh(true);
						}
					}
					else{
						OpenMessageBox("Couldn't find the selected condition type or condition in the system.");
					}
				}
			}
			catch(Exception e){
				OpenErrorBox(e);
			}
			return result;
		}


		/// <summary>
		/// Callback for the formula popup. It reads and removes the stored source control name so a
		/// later popup cannot reuse it. It always returns Success.
		/// </summary>
		public Result ConditionFormulaPopupClosed(params object[] val)
		{
			string controlName = "";
			IConditionTypeCollection condTypeCol = (IConditionTypeCollection)CompList.GetByID(m_ConditionTypeCollCompId);

			if(VContext.Session[SessionPopupSource] != null){
				controlName = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);//Removes current popup source
			}
			// Only a GridState passed as the first argument is used. Any other input returns
			// without changes.
			if(val!=null && (val.Length>0) && val[0] is GridState){
				GridState grid = val[0] as GridState;
				if(grid!=null && grid.SelectedKey!=null){
					// Keys of 1 or below are ignored. For example, a selected key of 1 writes
					// nothing, while a key of 7 writes the row's dispName value to the source
					// control and puts 7 into gcConditionKey.
					int selectedKey = int.Parse(grid.SelectedKey.ToString());
					if(controlName!=null && selectedKey>1 ){
						SetControlValue(controlName,grid.SelectedRows[0].Cells["dispName"].Value);
						GridState cond = FindGridState("gridConditionTypes");

						if(cond!=null){
							//change the record to _EDITOR_RECORD_ so that it can be changed
							cond.SetCellValue( "_EDITOR_RECORD_" ,cond.Columns["gcConditionKey"],selectedKey);
						}
					}
				}
			}
			return Result.Success;
		}

		public Result OnConditionFormulaRule()
		{
			Result result = Result.Success;

			// The source control id must be stored before the popup opens, because
			// ConditionFormulaPopupClosed reads it back from the session to know which control
			// gets the value.
			VContext.Session[SessionPopupSource] = VContext.SourceID; // Gets the control source calling it and sets the text box to the selected value back

			// Opens the formula popup as a child applet with ConditionFormulaPopupClosed as its
			// close handler. The argument array is passed through unchanged.
			result = CallChildApplet("Welririx.CDR.Use.UseFeeSetupCalcIDPopupApplet",new EventDelegate(ConditionFormulaPopupClosed),new object[]{true,"Welririx.CDR.Use.UseApplication","AddOnCondition",-1,"Formula Popup",6843,6844,6845});

			return result;
		}
	}
}
