/*
 * Validates the fee, inspection and review status checks of a process state, and the application
 * types attached to a process state. It also opens and handles the lookup popups that fill those
 * grids. Validators report field errors through SetValidationMessage on a field named "grid
 * key!column", where GetGridName finds the grid key in VContext.ControlValues. Each popup opener
 * stores VContext.SourceID in the session under SessionPopupSource before calling a child applet.
 * The matching closed handler later reads that entry to learn which control to write the chosen
 * key back to.
 */
#region Using Directives

using System;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.CDR;
using Welririx.CDR.ContractorLicensing;
using CDRCommonApplet;
#endregion
namespace Welririx.CDR.Use
{
	public partial class UseProcessManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
	{
		/// <summary>
		/// Returns Success when the fee type is valid or both fee fields are empty. Otherwise it
		/// sets grid messages and returns a failed or NoDataFound result. The fee status is checked
		/// last, so a None status fails even when the fee type itself passed.
		/// </summary>
		private Result ValidateFeeType(IProcessStateFeeStatusCheck oFeeCheck)
		{
			Result rs = Result.Success;

			if(rs.IsSuccess && !rs.IsNoDataFound)
			{
				// A null FeeCode or FeeDescription stays null here and is skipped by the null test below.
				oFeeCheck.FeeType.FeeCode			 = oFeeCheck.FeeType.FeeCode?.Trim();
				oFeeCheck.FeeType.FeeDescription = oFeeCheck.FeeType.FeeDescription?.Trim();

				if(oFeeCheck.FeeType.FeeCode!=null && oFeeCheck.FeeType.FeeDescription!=null)
				{
					if(oFeeCheck.FeeType.FeeCode.Length>0 && oFeeCheck.FeeType.FeeDescription.Length>0)
					{
						// The library type is loaded before the fee type, and the fee type is
						// loaded only when the library lookup found a row.
						rs += oFeeCheck.FeeType.FeeLibraryType.LoadByID();

						if(rs.IsSuccess && !rs.IsNoDataFound)
						{
							rs += oFeeCheck.FeeType.LoadByID();
						}

						// A failed or empty lookup marks both the code and the description cells,
						// because the pair identifies the fee type together.
						if(rs.HasFailed || rs.IsNoDataFound)
						{
							string gName   = GetGridName("gCheckTypeFee");
							string field   = gName + "!gcFeeCode";

							SetValidationMessage(field, "Invalid value for Fee Type");

							field = gName + "!gcFeeType";

							SetValidationMessage(field, "Invalid value for Fee Type");
						}
						else if(oFeeCheck.FeeType.FeeTypeKey <= 1)
						{
							string gName   = GetGridName("gCheckTypeFee");
							string field   = gName + "!gcFeeCode";

							SetValidationMessage(field, "Invalid value for Fee Type");

							field = gName + "!gcFeeType";

							SetValidationMessage(field, "Invalid value for Fee Type");

							// An explicit error result replaces the successful load result, so the
							// caller sees a failure here.
							rs = new Result(3984004, ResultSeverity.Error, "Invalid value for Fee Type");
						}
					}
					else if(oFeeCheck.FeeType.FeeCode.Length==0 && oFeeCheck.FeeType.FeeDescription.Length>0)
					{
						string gName	= GetGridName("gCheckTypeFee");
						string field   = gName + "!gcFeeCode";

						SetValidationMessage(field, "Invalid value for Fee Type");
						rs += Result.NoDataFound;
					}
					else if(oFeeCheck.FeeType.FeeCode.Length>0 && oFeeCheck.FeeType.FeeDescription.Length==0)
					{
						string gName	= GetGridName("gCheckTypeFee");
						string field   = gName + "!gcFeeType";

						SetValidationMessage(field, "Invalid value for Fee Type");
						rs += Result.NoDataFound;
					}
					else
					{
						// Both fields empty (for example, both were only spaces before trimming)
						// means no fee type is chosen. The key is set to 1, and validation goes on
						// to the status check.
						oFeeCheck.FeeType.FeeTypeKey = 1;
					}
				}
			}

			// Runs for every path that kept a successful result, including the both-empty case
			// above.
			if(rs.IsSuccess && oFeeCheck.FeeStatus == Welririx.CDR.FeeStatus.None)
			{
				string gName   = GetGridName("gCheckTypeFee");
				string field   = gName + "!gcFeeStatus";

				SetValidationMessage(field, "Fee Status cannot be None");

				rs = new Result(3984004, ResultSeverity.Error, "Fee Status cannnot be None");
			}

			return rs;
		}

		/// <summary>
		/// Checks the inspection type and then the inspection result. It then rejects a type and
		/// result pair that is already in obj's inspection checks. bAdd is true for a new entry.
		/// When bAdd is false, the entry being edited is recognised by its key and skipped, so it
		/// is not found as a copy of itself.
		/// </summary>
		private Result ValidateInspections(IProcessStateInspectionStatusCheck oInsp, IProcessStateStatusCheck obj, bool bAdd)
		{
			Result rs = Result.Success;

			//Validate Inspection Type
			if(oInsp.InspectionType != null && oInsp.InspectionType.Code.Length > 0 )
			{
				IInspectionType iInspType = (IInspectionType)ServerApplication.NewComponent("Welririx.CDR.Use.InspectionType", null, base.CurrentUser);

				if(iInspType != null)
				{
					// The type taken from the check is validated, so a replacement that
					// ValidateInspectionType returns through ref is copied back only on success.
					iInspType = oInsp.InspectionType;

					string gName	= GetGridName("gCheckTypeInspection");
					string field = gName + "!gcInspectionType";
					rs = ValidateInspectionType(ref iInspType, oInsp.InspectionType.ApplicationType, true, field);

					if(rs.IsSuccess)
					{
						oInsp.InspectionType = iInspType;
					}
				}
			}

			//Validate Inspection Result
			if(rs.IsSuccess && !rs.IsNoDataFound && oInsp.InspectionResult.Code != null && oInsp.InspectionResult.Code.Length > 0 )
			{
				// Assigns rather than combines, so this database check's outcome becomes the
				// method's result.
				rs = oInsp.InspectionResult.CheckInDatabase();

				if(rs.HasFailed || rs.IsNoDataFound)
				{
					string gName	= GetGridName("gCheckTypeInspection");
					string field = gName + "!gcInspectionResult";
					SetValidationMessage(field, "Invalid value for Inspection Result");
				}
			}

			//Validate Inspection Type AND Inspection Result
			if(rs.IsSuccess && !rs.IsNoDataFound)
			{
				// Example: adding type key 7 with result "pass" when an existing entry has key 7
				// and "PASS" gives error 21 and stops the scan at the first match.
				foreach(IProcessStateInspectionStatusCheck oInsptm in obj.ProcessStateInspStatusChecks)
				{
					// When adding, every existing entry is compared. When editing, all entries
					// except the one with the same check key are compared.
					if((!bAdd && oInsptm.ProcessStateInspectionStatusCheckKey != oInsp.ProcessStateInspectionStatusCheckKey) || (bAdd))
					{
						// Two entries are duplicates when they have the same type key and results
						// that match without regard to case. An empty or null result on the new
						// entry matches an existing empty or single-space result. A non-empty
						// result never matches an empty one.
						if(oInsptm.InspectionType.InspectionTypeKey == oInsp.InspectionType?.InspectionTypeKey                                &&
							(  (string.IsNullOrEmpty(oInsp.InspectionResult.Code) && (oInsptm.InspectionResult.Code.Length == 0 || oInsptm.InspectionResult.Code.CompareTo(" ")==0) ) ||
							(  (!string.IsNullOrEmpty(oInsp.InspectionResult.Code) && oInsptm.InspectionResult.Code.ToUpper() == oInsp.InspectionResult.Code.ToUpper()) )
							)
							)																										   
						{
							// Severity is Error, with code 21, so callers that look at IsSuccess
							// do not save the duplicate.
							rs = new Result(21, ResultSeverity.Error, "Found existing Inspection Type and Inspection Result check");

							string gName	= GetGridName("gCheckTypeInspection");
							string field	= gName + "!gcInspectionType";

							SetValidationMessage(field, "Found existing Inspection Type and Inspection Result check");
							break;
						}
					}
				}
			}

			return rs;
		}

		/// <summary>
		/// Works the same way as ValidateInspections, for review checks. It validates the review
		/// type, then the review result, then looks for a duplicate type and result pair among
		/// obj's review checks, with bAdd telling an add from an edit.
		/// </summary>
		private	Result ValidateReviews(IProcessStateReviewStatusCheck oReview, IProcessStateStatusCheck obj, bool bAdd)
		{
			Result rs = Result.Success;

			//Validate Review Type
			if(oReview.ReviewType != null && oReview.ReviewType.Code.Length > 0 )
			{
				IReviewType iRevType = (IReviewType)ServerApplication.NewComponent("Welririx.CDR.Use.ReviewType", null, base.CurrentUser);

				if(iRevType != null)
				{
					// As in the inspection case, the review type from the check is passed by ref
					// and written back only when validation succeeds.
					iRevType = oReview.ReviewType;

					string gName	= GetGridName("gCheckTypeReview");
					string field = gName + "!gcReviewType";
					rs = ValidateReviewType(ref iRevType, oReview.ReviewType.ApplicationType, true, field);

					if(rs.IsSuccess)
					{
						oReview.ReviewType = iRevType;
					}
				}
			}

			//Validate Review Result
			if(rs.IsSuccess && !rs.IsNoDataFound && oReview.ReviewResult.Code != null && oReview.ReviewResult.Code.Length > 0 )
			{
				// Replaces the type step's result, so a bad review result fails the whole method.
				rs = oReview.ReviewResult.CheckInDatabase();

				if(rs.HasFailed || rs.IsNoDataFound)
				{
					string gName	= GetGridName("gCheckTypeReview");
					string field = gName + "!gcReviewResult";
					SetValidationMessage(field, "Invalid value for Review Result");
				}
			}

			//Validate Review Type AND Review Result
			if(rs.IsSuccess && !rs.IsNoDataFound)
			{
				foreach(IProcessStateReviewStatusCheck oReviewtm in obj.ProcessStateReviewStatusChecks)
				{
					if((!bAdd && oReviewtm.ProcessStateReviewStatusCheckKey != oReview.ProcessStateReviewStatusCheckKey) || (bAdd))
					{
						// The duplicate rule matches the inspection case. Type keys must be equal,
						// results must be equal ignoring case, and an empty or null result also
						// matches an existing single-space result.
						if(oReviewtm.ReviewType.ReviewTypeKey == oReview.ReviewType?.ReviewTypeKey                                &&
							(  (string.IsNullOrEmpty(oReview.ReviewResult.Code) && (oReviewtm.ReviewResult.Code.Length == 0 || oReviewtm.ReviewResult.Code.CompareTo(" ")==0) ) ||
							(  (!string.IsNullOrEmpty(oReview.ReviewResult.Code) && oReviewtm.ReviewResult.Code.ToUpper() == oReview.ReviewResult.Code.ToUpper()) )
							)
							)																										   
						{
							// Error code 21 with Error severity, the same as the inspection
							// duplicate, so the caller rejects the entry.
							rs = new Result(21, ResultSeverity.Error, "Found existing Review Type and Review Result check");

							string gName	= GetGridName("gCheckTypeReview");
							string field	= gName + "!gcReviewType";

							SetValidationMessage(field, "Found existing Review Type and Review Result check");
							break;
						}
					}
				}
			}

			return rs;
		}

		/// <summary>
		/// Looks up the selected status check in CompList and switches the screen to its check
		/// type. PerformToWindow is set to true whether or not the lookup worked.
		/// </summary>
		public void OnStatusCheckOptionSelect()
		{
			IProcessStateStatusCheck oCheck = CompList.GetByID(m_UseProcessStateStatusCheck) as IProcessStateStatusCheck;

			if( oCheck != null)
			{
				CheckTypeSwap(oCheck.CheckType);
			}
			else
			{
				OpenMessageBox("Unable to retreive ProcessStateStatusCheck from CompList.");
			}

			PerformToWindow = true;									
			return;
		}	

		/// <summary>
		/// Opens the fee description popup with a new fee type component, given the application
		/// type key of the current status check's process state when that check is found. No popup
		/// opens if the component cannot be created.
		/// </summary>
		public Result OnFeeTypePopup()
		{
			Result rs = Result.Success;

			IFeeType iType = (IFeeType)ServerApplication.NewComponent("Welririx.CDR.Use.FeeType", null, CurrentUser);

			if(iType != null)
			{
				IProcessStateStatusCheck oCheck = CompList.GetByID(m_UseProcessStateStatusCheck) as IProcessStateStatusCheck;

				if(oCheck != null)
				{
					iType.ApplicationType.ApplicationTypeKey = oCheck.ProcessState.ApplicationType.ApplicationTypeKey;
				}

				// Records which control opened the popup, for the closed handlers that read
				// SessionPopupSource.
				VContext.Session[SessionPopupSource] = VContext.SourceID;
				rs = CallChildApplet("Welririx.CDR.Use.UseFeeDescPopupApplet", new Welririx.UI.Web.Events.EventDelegate(FeeTypePopupClosed), new object[]{iType});
			}
			return rs;
		}

		/// <summary>
		/// Copies the key, description and code cells of the selected rows into the editor row
		/// "_EDITOR_RECORD_" of the fee grid. With several rows selected, later rows overwrite
		/// earlier ones. It always returns Success.
		/// </summary>
		public Result FeeTypePopupClosed(params object[] val)
		{
			GridState gs = FindGridState("gCheckTypeFee");

			if(val != null && val.Length > 0 && val[0] is GridState)
			{
				GridState gstate = val[0] as GridState;

				if(gstate != null && gstate.SelectedRows.Count > 0)
				{
					foreach(GridState.GridRow row in gstate.SelectedRows)
					{
						foreach(GridState.GridCell cell in row.Cells)
						{
							if(cell.Column.ID != null)
							{
								if(cell.Column.Bind.CompareTo("FeeType.FeeTypeKey") == 0)
								{
									// int.Parse throws when the cell text is not a whole number.
									// Keys of 1 or less are not copied.
									int iCode = int.Parse(cell.Value.ToString());
									if(iCode > 1)
									{
										if(gs != null)
										{
											gs.SetCellValue("_EDITOR_RECORD_", gs.Columns["gcFeeTypeKey"], iCode);
										}
									}
								}
								else if(cell.Column.Bind.CompareTo("FeeType.FeeLibraryType.FeeDescription") == 0)
								{
									string sCode = cell.Value.ToString();

									if(sCode != null)
									{
										if(gs != null)
										{
											gs.SetCellValue("_EDITOR_RECORD_", gs.Columns["gcFeeType"], sCode);
										}
									}
								}
								else if(cell.Column.Bind.CompareTo("FeeType.FeeLibraryType.FeeCode") == 0)
								{
									string sCode = cell.Value.ToString();

									if(sCode != null)
									{
										if(gs != null)
										{
											gs.SetCellValue("_EDITOR_RECORD_", gs.Columns["gcFeeCode"], sCode);
										}
									}
								}
							}
						}
					}
				}
			}
			return Result.Success;
		}

		/// <summary>
		/// Returns the first control value whose key equals sGridID or contains "_" plus sGridID,
		/// and whose value's full type name is exactly the GridState class. Returns null when none
		/// match.
		/// </summary>
		private GridState FindGridState(string sGridID)
		{
			string withBreakSymbol = "_" + sGridID;

			IDictionaryEnumerator enu = VContext.ControlValues.GetEnumerator();

			while(enu.MoveNext())
			{
				if(enu.Key.ToString() == sGridID || enu.Key.ToString().IndexOf(withBreakSymbol) != -1)
				{
					if(enu.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
					{
						return (GridState)enu.Value;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Opens the generic search window over fee groups, after storing the source control so
		/// FeeGroupPopupClosed can write the chosen key back to it.
		/// </summary>
		public void OnFeeGroupPopup()	
		{
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			OpenGenericSearchWindow(new Welririx.UI.Web.Events.EventDelegate(FeeGroupPopupClosed), true, true, "Welririx.CDR.Use.FeeGroup", "FeeGroup.Code");
		}

		public Result FeeGroupPopupClosed(params Object[] val)
		{
			if(val != null && val.Length > 0)
			{
				if( val[0] is GridState )
				{
					GridState gstate = val[0] as GridState;

					if(gstate != null)
					{
						// No selected row leaves sKey null, so nothing is written back.
						string sKey = "";
						// The session entry is read and removed only when a key was chosen, so a
						// cancelled search leaves it in place.
						sKey = (gstate.SelectedKey != null) ? gstate.SelectedKey.ToString() : null;

						if(sKey != null)
						{
							string sSessSource = (string)VContext.Session[SessionPopupSource];
							VContext.Session.Remove(SessionPopupSource);

							SetControlValue(sSessSource, sKey);
						}
					}
				}
			}
			return Result.Success;
		}

		/// <summary>
		/// Returns the first control key, in enumeration order, that ends with sName. It returns ""
		/// when none does, in which case the field names built by callers start with "!".
		/// </summary>
		private string GetGridName(string sName)
		{
			string gName    = "";
			string sKey     = "";

			IDictionaryEnumerator enu = VContext.ControlValues.GetEnumerator();
			if(enu != null)
			{
				while(enu.MoveNext())
				{
					sKey = enu.Key.ToString();
					if(sKey.EndsWith(sName))
					{
						gName = sKey;
						break;
					}
				}
			}
			return gName;
		}

		/// <summary>
		/// Returns true only when it clears the initial-state flag on the process state being
		/// edited. This happens when the current process state has a real code, the type key is
		/// above 1, and the application type reports a different initial state.
		/// </summary>
		private bool OnUseApTypeIsInitialCheck()
		{
			Result rs = Result.Success;

			bool isChanged = false;

			string gName = GetGridName("gApplicationTypes");
			string field = gName + "!gcType";

			IApplicationProcessState iProc   = CompList.GetByID(m_UseProcessState) as IApplicationProcessState;
			IApplicationProcessState obj     = CompList.GetByID(m_ApProcessState)  as IApplicationProcessState;

			// A code of a single space counts as empty, as in the duplicate checks above.
			if(iProc!=null && iProc.Code.Length>0 && iProc.Code.CompareTo(" ")!=0)
			{
				if(obj != null)
				{
					IApplicationType oApType = (IApplicationType)NewComponent(ApplicationTypeMoniker, CurrentUser);

					if(oApType != null)
					{
						oApType.ApplicationTypeKey = obj.ApplicationType.ApplicationTypeKey;

						if(oApType.ApplicationTypeKey > 1)
						{
							if(obj.IsInitialProcessState)
							{
								rs = oApType.LoadByKey();

								if(rs.IsSuccess)
								{
									string procState = "";
									// CheckInitialState returns the existing initial state's code
									// through ref. If that code equals obj.Code, the state is
									// already the initial one and is left unchanged.
									if(oApType.CheckInitialState(ref procState))
									{
										if(procState.CompareTo(obj.Code)!=0)
										{
											SetValidationMessage(field,"Another process state is already an initial state for this Application Type");
											obj.IsInitialProcessState = false;
											isChanged = true;
										}
									}
								}
							}
						}
					}
				}
			}
			return isChanged;
		}

		/// <summary>
		/// Returns true when obj may be saved. It checks in order that the application type exists,
		/// that no other process state holds the same type, and that the initial-state rule holds.
		/// Each stage runs only if the ones before it passed.
		/// </summary>
		private bool CheckBeforeAddOrUpdate(IApplicationProcessState obj, bool bUpdate)
		{
			Result rs = Result.Success;
			bool bCont  = true;

			string gName = GetGridName("gApplicationTypes");
			string field = gName + "!gcType";

			if( obj != null && obj.ApplicationType.ApplicationType.Length > 0)
			{
				rs = obj.ApplicationType.LoadByID();
				// Only a NoDataFound result blocks the save here. Other failures from LoadByID let
				// the checks go on.
				if(rs.IsNoDataFound)
				{
					SetValidationMessage(field, "Invalid value for Application Type");
					bCont = false;
				}
			}

			if(bCont)
			{
				IApplicationProcessState iState = CompList.GetByID(m_UseProcessState) as IApplicationProcessState;

				if(iState != null)
				{
					// Only the first entry with a matching type key decides the outcome. On
					// update, that entry passes when it is obj itself and fails otherwise.
					foreach(IApplicationProcessState oBuf in iState.ApplicationType.ApplicationProcessStates)
					{
						if(oBuf.ApplicationType.ApplicationTypeKey == obj.ApplicationType.ApplicationTypeKey)
						{
							if(bUpdate)
							{
								if(oBuf.ProcessStateKey == obj.ProcessStateKey)
								{
									break;
								}
								else
								{
									SetValidationMessage(field, "Found existing Application Type");
									bCont = false;
									break;
								}
							}
							else
							{
								SetValidationMessage(field, "Found existing Application Type");
								bCont = false;
								break;
							}
						}
					}
				}
			}

			if(bCont)
			{
				// OnUseApTypeIsInitialCheck returns true when it had to clear the flag, so this
				// stage passes only when nothing changed.
				bCont = !OnUseApTypeIsInitialCheck();
			}

			return bCont;
		}

		/// <summary>
		/// Opens the process state popup. First it sets the application type to the current process
		/// state's type and loads it. The PROCESSSTATE state value then picks the closed handler.
		/// info[0] is true, and info[1] is the type key, which stays null when either object is
		/// missing.
		/// </summary>
		public Result OnProcessDefultMileStone()
		{
			Result rs = Result.Success;

			object [] info = new object[2];

			info[0] = true;

			IApplicationType oApType  = CompList.GetByID(m_AppTypeCompId)      as IApplicationType;
			IApplicationProcessState oPS       = CompList.GetByID(m_UseProcessState)   as IApplicationProcessState;

			if(oPS != null)
			{
				if(oApType != null)
				{
					oApType.ApplicationTypeKey = oPS.ApplicationType.ApplicationTypeKey;
					info[1] = oApType.ApplicationTypeKey;

					// The load result is not checked. The collection's application type is then
					// set to the same key.
					oApType.LoadByKey();
					oApType.ApplicationProcessStates.ApplicationType = oPS.ApplicationType.ApplicationTypeKey;
				}
			}

			VContext.Session[SessionPopupSource] = VContext.SourceID;

			string sState = (string)GetStateValue("PROCESSSTATE");

			if(sState != null)
			{
				// A value that matches no case opens no popup and returns Success. The details
				// case can be a case label only because m_DetailsGroupNodeDisplayText is a
				// constant.
				switch(sState)
				{
					case "Inspections":
						rs = CallChildApplet("Welririx.CDR.Use.UseProcessStatePopupApplet", new Welririx.UI.Web.Events.EventDelegate(InspectionAddOnPopupClosed), info);
						break;

					case "Reviews":
						rs = CallChildApplet("Welririx.CDR.Use.UseProcessStatePopupApplet", new Welririx.UI.Web.Events.EventDelegate(ReviewAddOnPopupClosed), info);
						break;

					case "Conditions":
						rs = CallChildApplet("Welririx.CDR.Use.UseProcessStatePopupApplet", new Welririx.UI.Web.Events.EventDelegate(ConditionAddOnPopupClosed), info);
						break;

					case "Fees":
						rs = CallChildApplet("Welririx.CDR.Use.UseProcessStatePopupApplet", new Welririx.UI.Web.Events.EventDelegate(FeeAddOnPopupClosed), info);
						break;

					case "Licenses":
						rs = CallChildApplet("Welririx.CDR.Use.UseProcessStatePopupApplet", new Welririx.UI.Web.Events.EventDelegate(ContractorLicenseAddOnPopupClosed), info);
						break;

					case m_DetailsGroupNodeDisplayText:
						rs = CallChildApplet("Welririx.CDR.Use.UseProcessStatePopupApplet", new Welririx.UI.Web.Events.EventDelegate(DetailsAddOnPopupClosed), info);
						break;

					default:
						break;
				}
			}
			else
			{
				// With no PROCESSSTATE value, the type is set and loaded again before the plain
				// process state popup opens.
				if(oPS != null && oApType != null)
				{
					oApType.ApplicationTypeKey = oPS.ApplicationType.ApplicationTypeKey;
					info[1] = oApType.ApplicationTypeKey;

					oApType.LoadByKey();
					oApType.ApplicationProcessStates.ApplicationType = oPS.ApplicationType.ApplicationTypeKey;
				}

				rs = CallChildApplet("Welririx.CDR.Use.UseProcessStatePopupApplet", new Welririx.UI.Web.Events.EventDelegate(ProcessStatePopupClosed), info);
			}

			return rs;
		}

		/// <summary>
		/// Opens the process state popup and discards its result.
		/// </summary>
		public void OnApTypePopup()
		{
			ProcessStatePopup();
		}
		/// <summary>
		/// Uses the application type as it is and loads it only when not yet loaded. With no
		/// PROCESSSTATE value, the key is taken from the current process state first.
		/// </summary>
		public Result ProcessStatePopup()
		{
			Result rs = Result.Success;

			object [] info = new object[2];

			info[0] = true;

			IApplicationType oApType  = CompList.GetByID(m_AppTypeCompId)      as IApplicationType;

			if(oApType != null)
			{
				// A type that is already loaded is used as it is, so its key may differ from the
				// current process state's type.
				if(!oApType.IsLoaded)
				{
					oApType.LoadByKey();
				}

				info[1] = oApType.ApplicationTypeKey;
			}

			VContext.Session[SessionPopupSource] = VContext.SourceID;

			string sState = (string)GetStateValue("PROCESSSTATE");

			if(sState != null)
			{
				switch(sState)
				{
					case "Inspections":
						rs = CallChildApplet("Welririx.CDR.Use.UseProcessStatePopupApplet", new Welririx.UI.Web.Events.EventDelegate(InspectionAddOnPopupClosed), info);
						break;

					case "Reviews":
						rs = CallChildApplet("Welririx.CDR.Use.UseProcessStatePopupApplet", new Welririx.UI.Web.Events.EventDelegate(ReviewAddOnPopupClosed), info);
						break;

					case "Conditions":
						rs = CallChildApplet("Welririx.CDR.Use.UseProcessStatePopupApplet", new Welririx.UI.Web.Events.EventDelegate(ConditionAddOnPopupClosed), info);
						break;

					case "Fees":
						rs = CallChildApplet("Welririx.CDR.Use.UseProcessStatePopupApplet", new Welririx.UI.Web.Events.EventDelegate(FeeAddOnPopupClosed), info);
						break;

					case "Licenses":
						rs = CallChildApplet("Welririx.CDR.Use.UseProcessStatePopupApplet", new Welririx.UI.Web.Events.EventDelegate(ContractorLicenseAddOnPopupClosed), info);
						break;

					case m_DetailsGroupNodeDisplayText:
						rs = CallChildApplet("Welririx.CDR.Use.UseProcessStatePopupApplet", new Welririx.UI.Web.Events.EventDelegate(DetailsAddOnPopupClosed), info);
						break;

					default:
						break;
				}
			}
			else
			{
				// Only this branch switches the type to the current process state's type and
				// reloads it.
				IApplicationProcessState oPS       = CompList.GetByID(m_UseProcessState)   as IApplicationProcessState;

				if(oPS != null && oApType != null)
				{
					oApType.ApplicationTypeKey = oPS.ApplicationType.ApplicationTypeKey;
					info[1] = oApType.ApplicationTypeKey;

					oApType.LoadByKey();
					oApType.ApplicationProcessStates.ApplicationType = oPS.ApplicationType.ApplicationTypeKey;
				}

				rs = CallChildApplet("Welririx.CDR.Use.UseProcessStatePopupApplet", new Welririx.UI.Web.Events.EventDelegate(ProcessStatePopupClosed), info);
			}

			return rs;
		}

		//Child PopupCloseds
		public Result DetailsAddOnPopupClosed(params Object[] info)
		{
			//information returned from popup applet used to
			//update run time list on this applet

			if(info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
			{
				// The source entry is removed as soon as the handler accepts the popup result,
				// before any row is processed.
				string sSessSource = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
				GridState gstate = info[0] as GridState;

				if(gstate != null && gstate.SelectedRows.Count > 0)
				{
					foreach(GridState.GridRow row in gstate.SelectedRows)
					{
						foreach(GridState.GridCell cell in row.Cells)
						{
							if(cell.Column.ID != null)
							{
								if(cell.Column.Bind.CompareTo("ApplicationProcessState.ProcessStateKey") == 0)
								{
									// The first process state key above 1 in a row becomes the
									// review type collection's AddOnProcessState. The break leaves
									// only the cell loop, so a later selected row can replace that
									// value.
									int iCode = int.Parse(cell.Value.ToString());
									if(iCode > 1)
									{
										IReviewTypeCollection oReviewTps = CompList.GetByID(m_ReviewTypeCollCompId) as IReviewTypeCollection;
										if(oReviewTps == null)
											break;
										oReviewTps.AddOnProcessState = iCode;
										break;
									}
								}
							}
						}
					}
				}

				// Whatever rows were processed, the selected key is written back to the control
				// that opened the popup.
				if(gstate.SelectedKey != null)
				{
					return base.SetControlValue(sSessSource,Welririx.Core.Converter.CastToString(gstate.SelectedKey));
				}
			}
			return Result.Success;
		}
	}
}
