/*
 * Handles the grid events for inspection types and review types in the Use process manager applet.
 * It saves edited inspection-type rows, adds and deletes review types, and runs the formula popup
 * round trip. Each grid handler reads the GridState posted by the page and builds a fresh business
 * component for each row. It then loads related records (application type, process state, fees),
 * checks for a duplicate by ID, and writes inside a transaction that also creates, updates or
 * deletes the matching access group. The collections kept in CompList are then reloaded or
 * changed, and the grid is refreshed. OnReviewConditionRule must run before
 * ReviewConditionFormulaPopupClosed, because it stores in session the control that the callback
 * later fills.
 */
using System;
using System.Web.UI;

//Welririx base class references
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;                     //EventDelegate
using Welririx.Core.Business;
using Welririx.CDR;
using Welririx.UI.Web.Controls;                   //GridState
using Welririx.Core.AccessControl;                   //Access Item, AccessGroup

using Welririx.CDR.Use;
using CDRCommonApplet;

namespace Welririx.CDR.Use
{
	public partial class UseProcessManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
	{

		#region Business Event Definitions

		#region UpdateInspectType Applet Event Functions
		/// <summary>
		/// User Defined Event OnEditInspectionType handles actions for when the user clicks the save button in gridInspectionTypes
		/// Called from the OnClick event in GridState gridInspectionTypes
		/// </summary>
		public Result OnEditInspectionType()
		{
			// res is overwritten by each row's loads and transaction steps, and the reload of the
			// collection is added to it at the end, so the caller gets the last result reached,
			// not a summary of every row.
			Result res = Result.Success;


			// These hold the fee code and description typed in the current row. A fee is looked up
			// in the fee library only when both its code and its description are non-empty.
			String FeeCode = "";
			String FeeDescri = "";
			String ReInspFeeCode = "";
			String ReInspFeeDescri = "";

			try
			{
				// The collection registered under m_InspTypeCollCompId gives the application type
				// key used for every edited row, and it is reloaded once all rows have been
				// processed.
				IInspectionTypeCollection ipiTypeCol = (IInspectionTypeCollection)this.CompList.GetByID(m_InspTypeCollCompId);
				if (ipiTypeCol == null)
				{
					return new Result(100, ResultSeverity.Error, "Could not load Inspection Type Collection from component list.");
				}

				//get the application type key for this collection
				int AppType = ipiTypeCol.ApplicationType;
				// This instance is only checked for null; each updated row gets its own new
				// component below, so no values carry from one row's component to the next.
				IInspectionType ipiType = (IInspectionType)ServerApplication.NewComponent("Welririx.CDR.Use.InspectionType", null, this.CurrentUser);

				if (ipiType != null)
				{
					#region Get Required Controls from form

					//Obtain grid that has been updated by user in page
					GridState gridUpdatedState = (GridState)GetControlValueContaining("gridInspectionTypes");
					// With no grid or no updated rows, an error Result is returned at once and
					// nothing is saved or shown to the user.
					if ((gridUpdatedState == null) || (gridUpdatedState.UpdatedRows.Count == 0))
					{
						return new Result(100, ResultSeverity.Error, "Could not find grid or updated rows in control list");
					}

					#endregion

					#region Update the Insp Type

					try
					{
						//Flags
						bool isAddOnNull = false;
						bool isMaxInspNull = false;
						bool isMaxInspFeeNull = false;
						bool isReInspFeeNull = false;
						bool isAssignNull = false;

						bool isScheduleNull = false;

						bool canEdit = true;



						// Rows are handled one by one, and flags and fee strings are reset at the
						// top so a blank in one row never clears data in the next. Once res holds
						// a failure, the check below skips every remaining row, but the collection
						// is still reloaded afterwards.
						foreach (GridState.GridRow Row in gridUpdatedState.UpdatedRows)
						{
							canEdit = true;
							isAddOnNull = isMaxInspNull = isMaxInspFeeNull = isReInspFeeNull = isAssignNull = isScheduleNull = false;
							FeeCode = FeeDescri = ReInspFeeCode = ReInspFeeDescri = "";
							if (res.IsSuccess)
							{
								ipiType = (IInspectionType)ServerApplication.NewComponent("Welririx.CDR.Use.InspectionType", null, this.CurrentUser);
								if (res.IsSuccess)
								{
									//Get the old key
									int appInspTypeKeyOld = int.Parse(Row.Cells[@"gcKey"].Value.ToString());		//key
																													//Set new data
									ipiType.Code = Row.Cells[@"gcType"].Value.ToString();						//Inspection type
									// The row's code and the collection's application type are set
									// first so that LoadByID can look for an existing inspection
									// type. The gcKey value read above keeps the row's own key,
									// because LoadByID replaces InspectionTypeKey with the key of
									// any record it finds.
									ipiType.Description = Row.Cells[@"gcDescription"].Value.ToString();							//description
									ipiType.AddOnProcessState.ProcessStateKey = int.Parse(Row.Cells[@"gcProcessStateKey"].Value.ToString());	//process state

									ipiType.ApplicationType.ApplicationTypeKey = AppType;
									ipiType.ApplicationType.LoadByKey();

									// The result of this lookup decides the duplicate check below:
									// NoDataFound means no other record uses this code under this
									// application type.
									res = ((IComponent)ipiType).LoadByID();


									// Example: the row with key 12 is given a code already used by
									// key 15. LoadByID finds 15, 15 is not 12, so the message is
									// shown and the row is skipped. If the code is unchanged,
									// LoadByID finds 12 itself and the edit goes ahead.
									if (!res.IsNoDataFound && (appInspTypeKeyOld != ipiType.InspectionTypeKey)) //you already have a inspectiontype with this ID
									{
										OpenMessageBox("Inspection Type already exists");

										canEdit = false;	//you cant edit

									}


									if (canEdit == true) //can you edit?
									{
										// Reloading by the original key replaces whatever LoadByID
										// brought in, so the cell values below are applied on top
										// of the stored record for this row and not on top of
										// another record.
										ipiType.InspectionTypeKey = appInspTypeKeyOld;
										res = ((IComponent)ipiType).LoadByKey();

										if (res.IsSuccess)
										{
											// loop through each cell of updated row in grid
											foreach (GridState.GridCell Cell in Row.Cells)
											{
												// Each cell is routed by its column's Bind path.
												// Formula and fee parts match by suffix,
												// AddOnProcessState.Code matches exactly, and any
												// other bind goes to SetProperty. A blank display
												// name or fee value sets a flag instead of a value,
												// so the related object can be cleared once every
												// cell of the row has been read.
												string bind = Cell.Column.Bind;

												// A blank display name only raises the flag. The
												// Clear after the loop then also discards any
												// HandlerKey set from this row's HandlerKey cell.
												if (bind.EndsWith(@"AddOnConditionFormula.HandlerDisplayName"))
												{
													if (Cell.Value.ToString().Trim() != "")
													{
														ipiType.AddOnConditionFormula.HandlerDisplayName = (string)Cell.Value;
													}
													else
													{
														isAddOnNull = true;
													}
												}
												else if (bind.EndsWith(@"AddOnConditionFormula.HandlerKey"))
												{
													// An empty HandlerKey cell leaves the key loaded
													// from the stored record unchanged, rather than
													// trying int.Parse on an empty string.
													if (Cell.Value.ToString().Length > 0)
													{
														ipiType.AddOnConditionFormula.HandlerKey = int.Parse(Cell.Value.ToString());
													}
												}
												else if (bind == @"AddOnProcessState.Code")
												{
													// An empty process-state code forces key 1. The
													// ProcessStateKey branch further down never
													// overwrites a key of 1, so this choice holds
													// whichever of the two cells comes first.
													if ((string)Cell.Value == "")
													{
														ipiType.AddOnProcessState.ProcessStateKey = 1;//No Post Processing

													}
													else
													{
														ipiType.AddOnProcessState.Code = (string)Cell.Value;
													}
												}

												else if (bind.EndsWith(@"MaximumInspectionFormula.HandlerKey"))
												{
													if (Cell.Value.ToString().Length > 0)
													{
														ipiType.MaximumInspectionFormula.HandlerKey = int.Parse(Cell.Value.ToString());
													}

												}
												else if (bind.EndsWith(@"MaximumInspectionFormula.HandlerDisplayName"))
												{
													if (Cell.Value.ToString().Trim() != "")
													{
														ipiType.MaximumInspectionFormula.HandlerDisplayName = (string)Cell.Value;
													}
													else
													{
														isMaxInspNull = true;
													}
												}
												else if (bind.EndsWith(@"MaximumInspectionFee.FeeTypeKey"))
												{
													if (Cell.Value.ToString().Length > 0)
													{
														ipiType.MaximumInspectionFee.FeeTypeKey = int.Parse(Cell.Value.ToString());
													}

												}
												else if (bind.EndsWith(@"MaximumInspectionFee.FeeCode"))
												{
													// The fee code goes both to the fee object and to
													// FeeCode. If it is blank, the whole maximum
													// inspection fee is cleared after the loop.
													if (Cell.Value.ToString().Length > 0)
													{
														ipiType.MaximumInspectionFee.FeeCode = (string)Cell.Value;
														FeeCode = (string)Cell.Value;

													}
													else
													{
														isMaxInspFeeNull = true;
													}
												}
												else if (bind.EndsWith(@"MaximumInspectionFee.FeeDescription"))
												{
													// The description follows the same rule as the code.
													// Blank in either cell flags the fee for clearing,
													// and only when both are filled does the library
													// lookup after the loop run.
													if (Cell.Value.ToString().Length > 0)
													{
														ipiType.MaximumInspectionFee.FeeDescription = (string)Cell.Value;
														FeeDescri = (string)Cell.Value;

													}
													else
													{
														isMaxInspFeeNull = true;
													}
												}

												else if (bind.EndsWith(@"ReInspectionFee.FeeCode"))
												{
													// The re-inspection fee repeats the maximum-fee
													// handling with its own strings and flag, so each
													// fee is looked up or cleared on its own.
													if (Cell.Value.ToString().Length > 0)
													{
														ipiType.ReInspectionFee.FeeCode = (string)Cell.Value;
														ReInspFeeCode = (string)Cell.Value;
													}
													else
													{
														isReInspFeeNull = true;
													}
												}

												else if (bind.EndsWith(@"ReInspectionFee.FeeDescription"))
												{
													if (Cell.Value.ToString().Length > 0)
													{
														ipiType.ReInspectionFee.FeeDescription = (string)Cell.Value;
														ReInspFeeDescri = (string)Cell.Value;

													}
													else
													{
														isReInspFeeNull = true;
													}
												}


												else if (bind.EndsWith(@"AssignmentGroupFormula.HandlerDisplayName"))
												{
													if (Cell.Value.ToString().Trim() != "")
													{
														ipiType.AssignmentGroupFormula.HandlerDisplayName = (string)Cell.Value;
													}
													else
													{
														isAssignNull = true;
													}
												}
												else if (bind.EndsWith(@"AssignmentGroupFormula.HandlerKey"))
												{
													if (Cell.Value.ToString().Length > 0)
													{
														ipiType.AssignmentGroupFormula.HandlerKey = int.Parse(Cell.Value.ToString());
													}
												}


												else if (bind.EndsWith(@"ScheduleConditionFormula.HandlerDisplayName"))
												{
													if (Cell.Value.ToString().Trim() != "")
													{
														ipiType.ScheduleConditionFormula.HandlerDisplayName = (string)Cell.Value;
													}
													else
													{
														isScheduleNull = true;
													}
												}
												else if (bind.EndsWith(@"ScheduleConditionFormula.HandlerKey"))
												{
													if (Cell.Value.ToString().Length > 0)
													{
														ipiType.ScheduleConditionFormula.HandlerKey = int.Parse(Cell.Value.ToString());
													}
												}

												else if (bind.EndsWith(@"AddOnProcessState.ProcessStateKey"))
												{
													// A key that is already 1 (from gcProcessStateKey or
													// from an empty code cell) is kept. Otherwise a
													// non-empty cell replaces the key.
													if ((ipiType.AddOnProcessState.ProcessStateKey != 1) && (Cell.Value.ToString().Length > 0))
														ipiType.AddOnProcessState.ProcessStateKey = int.Parse(Cell.Value.ToString());

												}
												else
												{
													// Any column not matched above is written through
													// SetProperty, with the Bind path used as the
													// property name.
													ipiType.SetProperty(bind, Cell.Value);
												}
											}
											// The assignment and schedule formulas are cleared
											// here, once the cell loop is done, so a blank display
											// name wins over a key set in the same row.
											if (isAssignNull == true)
											{

												ipiType.AssignmentGroupFormula.Clear();
											}
											if (isScheduleNull == true)
											{
												ipiType.ScheduleConditionFormula.Clear();
											}
											// A non-empty process-state code is resolved under the
											// collection's application type. If the combined loads
											// report NoDataFound, the key is set to -1 so it does
											// not keep an earlier value.
											if (ipiType.AddOnProcessState.Code.Length > 0)
											{
												ipiType.AddOnProcessState.ApplicationType.ApplicationTypeKey = AppType;
												res = ipiType.AddOnProcessState.ApplicationType.LoadByKey();
												res += ipiType.AddOnProcessState.Load();
												if (res == Result.NoDataFound)
												{
													ipiType.AddOnProcessState.ProcessStateKey = -1;
												}
											}
											else
											{
												ipiType.AddOnProcessState.Clear();
											}
											// The fee library entry is found by product family
											// Use, code and description, with FeeTypeKey set to 0
											// before LoadByID. After that, the fee itself is
											// loaded by ID.
											if ((FeeCode.Length > 0) && (FeeDescri.Length > 0))
											{
												ipiType.MaximumInspectionFee.ApplicationType.ApplicationTypeKey = AppType;
												ipiType.MaximumInspectionFee.ApplicationType.LoadByKey();
												ipiType.MaximumInspectionFee.FeeLibraryType.CDRProductFamily = CDRProductFamily.Use;

												ipiType.MaximumInspectionFee.FeeLibraryType.FeeCode = FeeCode;
												ipiType.MaximumInspectionFee.FeeLibraryType.FeeDescription = FeeDescri;
												ipiType.MaximumInspectionFee.FeeLibraryType.FeeTypeKey = 0;
												ipiType.MaximumInspectionFee.FeeLibraryType.LoadByID();
												ipiType.MaximumInspectionFee.LoadByID();

											}
											//ReInspection
											if ((ReInspFeeCode.Length > 0) && (ReInspFeeDescri.Length > 0))
											{
												ipiType.ReInspectionFee.ApplicationType.ApplicationTypeKey = AppType;
												ipiType.ReInspectionFee.ApplicationType.LoadByKey();
												ipiType.ReInspectionFee.FeeLibraryType.CDRProductFamily = CDRProductFamily.Use;

												ipiType.ReInspectionFee.FeeLibraryType.FeeCode = ReInspFeeCode;
												ipiType.ReInspectionFee.FeeLibraryType.FeeDescription = ReInspFeeDescri;
												ipiType.ReInspectionFee.FeeLibraryType.FeeTypeKey = 0;
												ipiType.ReInspectionFee.FeeLibraryType.LoadByID();
												ipiType.ReInspectionFee.LoadByID();

											}

											// These clears run after the fee lookups, so a flagged
											// formula or fee ends up empty even if an earlier step
											// filled it.
											if (isAddOnNull == true)
											{
												ipiType.AddOnConditionFormula.Clear();
											}
											if (isMaxInspNull == true)
											{
												ipiType.MaximumInspectionFormula.Clear();
											}
											if (isMaxInspFeeNull == true)
											{
												ipiType.MaximumInspectionFee.Clear();
											}
											if (isReInspFeeNull == true)
											{
												ipiType.ReInspectionFee.Clear();
											}

											// The access group update and the type update share
											// one transaction, so if either fails both are rolled
											// back. IsClean is set only after the commit succeeds.
											res = ((IComponent)ipiType).BeginTransaction("OnEditInspectionType");
											if (res.IsSuccess)
											{
												// The access group is updated before the type
												// itself. Because ipiType is passed by ref, the
												// component that Update writes below is the one this
												// helper leaves in place.
												res = UpdateInspectionTypeAccessGroup(ref ipiType);
												if (res.IsSuccess)
												{
													res = ((IComponent)ipiType).Update();
													if (res.IsSuccess)
													{
														res = ((IComponent)ipiType).CommitTransaction("OnEditInspectionType");
														if (res.IsSuccess)
														{
															this.IsClean = true;
														}
													}
													else
													{
														// The rollback result is added to the failure rather
														// than replacing it, so the returned Result still
														// reports the failed update.
														res += ((IComponent)ipiType).RollBackTransaction("OnEditInspectionType");
													}
												}
												else
												{
													res += ((IComponent)ipiType).RollBackTransaction("OnEditInspectionType");
												}
											}
										}
									}
								}
							}
						}

						// Every row has been attempted, including rows rejected as duplicates. The
						// collection is reloaded from storage and the grid refreshed, so the page
						// shows stored values and not the user's rejected edits.
						res += ((IReadOnlyComponent)ipiTypeCol).Load();
						gridUpdatedState.Refresh(true);
					}
					catch (Exception ex)
					{
						// An exception during the row loop is shown in an error box, and res keeps
						// whatever value it had before the throw.
						OpenErrorBox(ex);
					}
					#endregion
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return res;
		}
		#endregion

		#region UpdateReviewType Applet Event Functions

		/// <summary>
		/// This method is a call back from the review conditon formula popup.
		/// It sets the display name to the form page.  Also it sets the handler key to the appropriate grid for the collection record.
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public Result ReviewConditionFormulaPopupClosed(params object[] val)
		{
			//we don't need these
			IReviewTypeCollection reviewTypeCollection = (IReviewTypeCollection)this.CompList.GetByID(m_ReviewTypeCollCompId);
			Result result = Result.Success;

			string formulaDisplayHTMLControl = "";
			// OnReviewConditionRule stored the ID of the control that opened the popup. The entry
			// is removed once read, so a later popup cannot pick up a stale control.
			if (VContext.Session[SessionPopupSource] != null)
			{
				formulaDisplayHTMLControl = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
			}

			// The popup hands back its grid as the first argument. Any other argument shape leaves
			// the page unchanged.
			if (val != null && val.Length > 0 && val[0] is GridState)
			{
				GridState gridResultState = val[0] as GridState;
				if (gridResultState != null && gridResultState.SelectedKey != null)
				{
					// Only handler keys above 1 are applied. The first selected row's dispName
					// goes into the source control, and the key goes into gcConditionKey of the
					// gridReviewTypes editor record. Example: a selected key of 1 changes nothing.
					int handlerKey = int.Parse(gridResultState.SelectedKey.ToString());
					if (formulaDisplayHTMLControl != null && handlerKey > 1)
					{
						SetControlValue(formulaDisplayHTMLControl, gridResultState.SelectedRows[0].Cells[@"dispName"].Value);

						GridState gridReviewConditions = FindGridState("gridReviewTypes");
						if (gridReviewConditions != null)
						{
							gridReviewConditions.SetCellValue("_EDITOR_RECORD_", gridReviewConditions.Columns["gcConditionKey"], handlerKey);
						}
					}
				}
			}

			// Success is returned in every case, whether or not a selection was applied.
			return Result.Success;
		}

		/// <summary>
		/// Call the popup that returns the selected Review Zone Condition
		/// </summary>
		/// <returns></returns>
		public Result OnReviewConditionRule()
		{
			Result result = Result.Success;

			// The current source control ID is saved in session before the popup opens, so that
			// ReviewConditionFormulaPopupClosed knows which control to fill.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			// ReviewConditionFormulaPopupClosed is registered as the callback delegate. The
			// remaining arguments are passed through to the popup applet as given.
			result = CallChildApplet("Welririx.CDR.Use.UseFeeSetupCalcIDPopupApplet", new EventDelegate(ReviewConditionFormulaPopupClosed), true, "Welririx.CDR.Use.UseApplication", "AddOnCondition", -1, "Formula Popup", 6888, 6889, 6890);
			return result;
		}

		/// <summary>
		/// User Defined Event OnDeleteReviewType handles actions for when the user clicks the delete button in gridReviewTypes
		/// Called from the OnClick event in GridState gridReviewTypes
		/// </summary>
		public Result OnDeleteReviewType()
		{
			Result res = Result.Success;



			try
			{
				GridState gridDeletedState = (GridState)GetControlValueContaining("gridReviewTypes");
				// Without the grid or any deleted keys, an error Result is returned and nothing is
				// deleted.
				if ((gridDeletedState == null) || (gridDeletedState.DeletedKeys.Count == 0))
				{
					return new Result(100, ResultSeverity.Error, "Could not find grid or deleted keys in control list");
				}

				// Only the first deleted key is handled. Any further keys deleted in the same
				// postback are not processed by this method.
				int delReviewTypeKey = (int)gridDeletedState.DeletedKeys[0];
				IReviewType dReviewType = (IReviewType)ServerApplication.NewComponent("Welririx.CDR.Use.ReviewType", null, this.CurrentUser);
				if (dReviewType != null)
				{
					dReviewType.ReviewTypeKey = delReviewTypeKey;
					// Deletion goes ahead only if this load succeeds with data. A missing record
					// leads to the "Couldn't find" message further down.
					res = ((IComponent)dReviewType).LoadByKey();

					//no need to delete the type if it is not there
					if (res.IsSuccess && res != Result.NoDataFound)
					{
						// A non-empty constraint message (other than a single space) blocks the
						// delete. It is shown to the user and no transaction is started.
						string error = dReviewType.CheckCollectionConstraints();
						if (error != null && error.Length > 0 && error != " ")
						{
							OpenMessageBox(error);
							//since the gridview will allow it to be deleted in the gridview it has to reload it
							gridDeletedState.Refresh(true);
						}
						else
						{
							res = ((IComponent)dReviewType).BeginTransaction("OnDeleteReviewType");
							if (res.IsSuccess)
							{
								try
								{
									//save some variables before attempting to delete the record
									string dReviewTypeApplicationType = dReviewType.ApplicationType.ApplicationType;
									// The application type name and the code are captured before
									// Delete, because the access group path is built from them
									// after the record is gone.
									string dReviewTypeCode = dReviewType.Code;

									res = ((IComponent)dReviewType).Delete();
									if (res.IsSuccess)
									{
										//check the review collection to see if there might be another review_type equal to the one you need to delete
										// then you would not want to delete the access group

										// Just need to know if there is another with the same code, with the same app type, but a different key
										// If there is then you don't delete the access group
										bool deleteAccessGroup = true;
										// The access group path contains only the application type
										// and the code, so another review type with the same code
										// but a different key still uses it. Example: deleting key
										// 7 with code ZN while key 9 also has code ZN keeps the
										// group.
										foreach (IReviewType dReviewTypeLook in dReviewType.ApplicationType.ReviewTypes)
										{
											if (dReviewTypeLook.Code.CompareTo(dReviewTypeCode) == 0 &&
													dReviewTypeLook.ReviewTypeKey != delReviewTypeKey)
											{
												deleteAccessGroup = false;
											}
										}

										//Delete the UI access group
										//Find the access group id for CDR/Use/Application Types/App/Review/REVIEWTYPE 
										if (deleteAccessGroup)
										{
											// The path takes the form CDR/Use/Application
											// Types/{application type}/Review/{code}. GetGroupId
											// reports any failure through res, which then blocks
											// the group delete and rolls back the transaction.
											string reviewTypeAccessGroupPath = @"CDR/Use/Application Types/"
																																 + dReviewTypeApplicationType + @"/Review/" + dReviewTypeCode;
											int reviewTypeAccessId = CurrentUser.GetGroupId(reviewTypeAccessGroupPath, ref res);
											if (res.IsSuccess)
											{
												//Delete the AccessGrp that has a path = access group path
												IAccessGroup accGrpToDel = (IAccessGroup)this.NewComponent(@"Welririx.Core.AccessControl.AccessGroup");
												res = accGrpToDel.DeleteAccessGrp(reviewTypeAccessId);
											}
										}

										// At this point res is the result of the group lookup and
										// delete when the group was removed, or the result of
										// Delete when it was kept.
										if (res.IsSuccess)
										{
											// The in-memory collection entry is removed only after
											// a successful commit. RemoveByKey's result then
											// replaces the commit result.
											res = ((IComponent)dReviewType).CommitTransaction("OnDeleteReviewType");

											// The collection is fetched again here, and the entry
											// is removed only when the commit succeeded and the
											// collection exists.
											IReviewTypeCollection reviewTypeCollection = (IReviewTypeCollection)this.CompList.GetByID(m_ReviewTypeCollCompId);
											if (res.IsSuccess && reviewTypeCollection != null)
											{
												this.IsClean = true;
												res = reviewTypeCollection.RemoveByKey(delReviewTypeKey);
											}
										}
										else
										{
											((IComponent)dReviewType).RollBackTransaction("OnDeleteReviewType");
											OpenMessageBox("Failed to delete the selected Review type.");
										}
									}
									else
									{
										((IComponent)dReviewType).RollBackTransaction("OnDeleteReviewType");
										OpenMessageBox("Failed to delete the selected Review type.");
									}
								}
								catch (Exception ex)
								{
									((IComponent)dReviewType).RollBackTransaction("OnDeleteReviewType");
									// An exception after the transaction has started rolls it back
									// before the error box is shown, so a half-finished delete is
									// not committed.
									OpenErrorBox(ex);
								}
							}

						}
					}
					else
					{
						OpenMessageBox("Couldn't find the selected review type in the system.");
					}
				}
			}

			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return res;
		}

		/// <summary>
		/// User Defined Event OnCreateReviewType handles actions for when the user clicks the save button in gridReviewTypes
		/// Called from the OnClick event in GridState gridReviewTypes
		/// </summary>
		public Result OnCreateReviewType()
		{
			Result res = Result.Success;



			try
			{
				IReviewTypeCollection nReviewTypeCollection = (IReviewTypeCollection)this.CompList.GetByID(m_ReviewTypeCollCompId);
				if (nReviewTypeCollection == null)
				{
					return new Result(100, ResultSeverity.Error, "Could not load Review Type Collection from component list.");
				}

				// The collection's application type key is applied to every added row, both for
				// the duplicate lookup and for resolving the process state.
				int AppType = nReviewTypeCollection.ApplicationType;

				IReviewType nReviewType = (IReviewType)ServerApplication.NewComponent("Welririx.CDR.Use.ReviewType", null, this.CurrentUser);
				if (nReviewType != null)
				{
					#region Get Required Controls from form

					//Obtain grid that has been added by user in page
					GridState gridAddedState = (GridState)GetControlValueContaining("gridReviewTypes");
					// Without the grid or any added rows, an error Result is returned and nothing
					// is created.
					if ((gridAddedState == null) || (gridAddedState.AddedRows.Count == 0))
					{
						return new Result(100, ResultSeverity.Error, "Could not find grid or grids added rows in control list");
					}

					#endregion



					try
					{
						// Each added row gets a new component. Once res holds a failure, the check
						// below skips the remaining rows, but the grid is still refreshed.
						foreach (GridState.GridRow Row in gridAddedState.AddedRows)
						{
							if (res.IsSuccess)
							{
								nReviewType = (IReviewType)ServerApplication.NewComponent("Welririx.CDR.Use.ReviewType", null, this.CurrentUser);
								if (res.IsSuccess)
								{
									// loop through each cell of added row in grid
									foreach (GridState.GridCell Cell in Row.Cells)
									{
										string bind = Cell.Column.Bind;

										//if the user didn't add a Handler, we need to leave the AddOnConditionFormula blank
										if (bind.EndsWith(@"AddOnConditionFormula.HandlerDisplayName"))
										{
											// The display name is copied even when blank. After
											// the cell loop, a blank name forces the handler key
											// to 1.
											nReviewType.AddOnConditionFormula.HandlerDisplayName = (string)Cell.Value;
										}
										else if (bind.EndsWith(@"AddOnConditionFormula.HandlerKey"))
										{
											if (Cell.Value.ToString().Length > 0)
											{
												nReviewType.AddOnConditionFormula.HandlerKey = int.Parse(Cell.Value.ToString());
											}
										}
										else if (bind == @"AddOnProcessState.Code")
										{
											nReviewType.AddOnProcessState.Code = (string)Cell.Value;
										}
										else if (bind.EndsWith(@"AssignmentGroupFormula.HandlerDisplayName"))
										{
											nReviewType.AssignmentGroupFormula.HandlerDisplayName = (string)Cell.Value;
										}
										else if (bind.EndsWith(@"AssignmentGroupFormula.HandlerKey"))
										{
											if (Cell.Value.ToString().Length > 0)
											{
												nReviewType.AssignmentGroupFormula.HandlerKey = int.Parse(Cell.Value.ToString());
											}
										}
										else
										{
											res = nReviewType.SetProperty(bind, Cell.Value);
										}
									}
									//set the add on cond formula correctly
									if (nReviewType.AddOnConditionFormula.HandlerDisplayName.Trim() == "")
									{
										// Example: the user leaves the condition handler empty, so
										// HandlerKey is stored as 1, whatever key the row carried.
										nReviewType.AddOnConditionFormula.HandlerKey = 1;
									}

									//set the assignment group formula correctly
									if (nReviewType.AssignmentGroupFormula.HandlerDisplayName.Trim() == "")
									{
										nReviewType.AssignmentGroupFormula.HandlerKey = 1;
									}

									//if a post processor hasn't been selected use the one for the collection
									if (nReviewTypeCollection.AddOnProcessState > 1)
									{
										nReviewType.AddOnProcessState.ProcessStateKey = nReviewTypeCollection.AddOnProcessState;
									}

									nReviewType.ApplicationType.ApplicationTypeKey = AppType;
									nReviewType.ApplicationType.LoadByKey();

									// This looks for an existing review type with the same code
									// under the same application type. Any result other than
									// NoDataFound means a duplicate, and the row is reported and
									// not added.
									res = ((IComponent)nReviewType).LoadByID();

									if (!res.IsNoDataFound)
									{
										OpenMessageBox("Review type " + nReviewType.Code + " with Application type " +
																	 nReviewType.ApplicationType.ApplicationType + " already exists.");
									}
									else
									{
										// A non-empty process-state code is resolved under the
										// collection's application type. An empty one clears the
										// process state.
										if (nReviewType.AddOnProcessState.Code.Length > 0)
										{
											nReviewType.AddOnProcessState.ApplicationType.ApplicationTypeKey = AppType;
											nReviewType.AddOnProcessState.ApplicationType.LoadByKey();
											nReviewType.AddOnProcessState.Load();
										}
										else
										{
											nReviewType.AddOnProcessState.Clear();
										}


										if (res.IsSuccess)
										{
											// Add and creation of the access group share one
											// transaction. The type joins the in-memory collection
											// and IsClean is set only after the commit succeeds.
											res = ((IComponent)nReviewType).BeginTransaction("OnCreateReviewType");
											if (res.IsSuccess)
												res = ((IComponent)nReviewType).Add();
											if (res.IsSuccess)
											{
												//create the access group
												res += CreateReviewTypeAccessGroup(ref nReviewType);
												if (res.IsSuccess)
												{
													res = ((IComponent)nReviewType).CommitTransaction("OnCreateReviewType");
													if (res.IsSuccess)
													{
														this.IsClean = true;
														nReviewTypeCollection.Add(nReviewType);
													}
												}
												else
												{
													((IComponent)nReviewType).RollBackTransaction("OnCreateReviewType");
												}

											}
											else
											{
												((IComponent)nReviewType).RollBackTransaction("OnCreateReviewType");
											}
										}
									}
								}
							}
						}
						// The grid is refreshed after all added rows have been processed, so the
						// page shows stored data.
						gridAddedState.Refresh(true);
					}
					catch (Exception ex)
					{
						OpenErrorBox(ex);
					}
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return res;
		}

		#endregion

		#region Utilities
		/// <summary>
		/// Builds the access path CDR/Use/Application Types/{application
		/// type}/Review/{code}/{code}, e.g. …/RES/Review/ZN/ZN for application type RES and code
		/// ZN. A group is created only when that path has no access ID.
		/// </summary>
		private Result CreateReviewTypeAccessGroup(ref IReviewType ReviewType)
		{
			#region Create access groups
			Result resultCA = Result.Success;
			try
			{
				if (ReviewType != null)
				{
					Result res = Result.Success;

					//look for the user access group CDR/Use/Application Types/{Application Type}/Review/{Review Type}
					int reviewAccessGroupKey = 0;
					ReviewType.ApplicationType.LoadByKey();
					reviewAccessGroupKey = CurrentUser.GetAccessId(@"CDR/Use/Application Types/"
																													+ ReviewType.ApplicationType.ApplicationType + @"/Review/" + ReviewType.Code
																													+ @"/" + ReviewType.Code, ref res);
					// A non-zero key means the access entry already exists, so nothing is created
					// and Success is returned.
					if (reviewAccessGroupKey == 0)
					{
						// Now get the existing access item for "CDR/Use/Application Types/<insert your Application Type here>/Review"
						int userParentAccessItemKey = CurrentUser.GetAccessId(@"CDR/Use/Application Types/"
																																 + ReviewType.ApplicationType.ApplicationType + @"/Review/Review", ref res);
						// The parent item at …/Review/Review must exist with a key above 0.
						// Otherwise nothing is created.
						if (res.IsSuccess && userParentAccessItemKey > 0)
						{
							IAccessItem userAccessItem = (IAccessItem)NewComponent(@"Welririx.Core.AccessControl.AccessItem");
							if (userAccessItem != null)
							{
								//tie the newly created access group to the existing access item
								userAccessItem.AccessId = userParentAccessItemKey;
								// The parent item and then its access group are loaded. That
								// group's key becomes the parent passed to AddTypeAccessGroup,
								// together with m_ReviewTypeSourceAccessGroupKey and the review
								// code.
								userAccessItem.LoadByKey();
								userAccessItem.AccessGroup.LoadByKey();

								resultCA = AddTypeAccessGroup(userAccessItem.AccessGroup.AccessGroupKey, m_ReviewTypeSourceAccessGroupKey, ReviewType.Code);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
				// An exception is turned into an error Result that carries its message, so it is
				// returned to the caller as a failure and not thrown.
				resultCA = new Result(100, ResultSeverity.Error, ex.Message, ex);
			}

			#endregion

			// Only AddTypeAccessGroup's result, or an exception as a failure, is returned. Lookup
			// failures still return Success.
			return resultCA;
		}
		#endregion

		#endregion
	}
}
