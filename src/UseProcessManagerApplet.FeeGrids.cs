/*
 * Drives the fee setup screens of the Use process manager. It parses a selected tree node ID into
 * an application type key, and for milestone nodes also a process state key. It then loads the
 * shared application type component and its fee types, and swaps a fee grid control into the
 * uccTypes container. Other handlers swap formula or decimal sub-views when dropdowns change, open
 * child popups for inspection types, review types, formulas and fee descriptions, and apply what
 * those popups return. Before calling a child applet, an opener must store its source ID in the
 * session entry keyed by SessionPopupSource, because the close handler reads it there. Components
 * are shared through CompList under m_AppTypeCompId and m_FeeType, so handlers expect an earlier
 * step to have placed them there.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Collections;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.CDR;
using CDRCommonApplet;

namespace Welririx.CDR.Use
{
	public partial class UseProcessManagerApplet : CDRProcessManagerAppletBase
	{
		#region Initial Deposit
		
		/// <summary>
		/// Loads the initial deposit fee grid for a tree node. A node ID ending in the application
		/// type suffix carries the key between the prefix and the suffix, so prefix + "42" + suffix
		/// yields key 42. A node ID ending in the process state suffix carries
		/// "stateKey*appTypeKey@" after a fixed offset and shows the milestone grid instead.
		/// </summary>
		private void LoadInitialDepositFeeGrid(string nodeID, out bool bHandled)
		{
			try
			{
				IApplicationType appType = null;
				appType = (IApplicationType) this.CompList.GetByID(m_AppTypeCompId);
				if(appType != null)
				{
					// Clear before setting the key so values from a previously selected node do
					// not carry into the reload.
					appType.Clear();

					if(nodeID.EndsWith(m_ApplicationTypeNodeSuffix))
					{
						int nApplicationTypeKey = Int32.Parse(nodeID.Substring(m_INITIALDEPOSITPREFIX.Length, nodeID.Length - m_INITIALDEPOSITPREFIX.Length - m_ApplicationTypeNodeSuffix.Length));
						appType.ApplicationTypeKey = nApplicationTypeKey;
						appType.LoadByKey();

						appType.FeeTypes.Load();

						CmdSwapView currentView;		//not used but required as a parameter

						this.SwapView("uccTypes", this.PagePath + "/UseInitialDepositTypesGrid.ascx", out currentView);
						bHandled = true;
					}
					else if (nodeID.EndsWith(m_ProcessStateNodeSuffix))
					{
						// For "12*34@" starting at offset 15, processStateKey is 12 and the
						// application type key below is 34. A node with no '*' makes IndexOf
						// return -1, which gives a negative length and an exception that the catch
						// reports.
						int processStateKey = Int32.Parse(nodeID.Substring(15, nodeID.IndexOf("*") - 15));
						int processStateKeyIndex = nodeID.IndexOf("*") + 1;
						int nApplicationTypeKey = Int32.Parse(nodeID.Substring(processStateKeyIndex, nodeID.IndexOf("@") - processStateKeyIndex));
						appType.ApplicationTypeKey = nApplicationTypeKey;

						appType.Load();
						// Set before FeeTypes.Load so the load runs with this process state.
						appType.FeeTypes.AddOnProcessState = processStateKey;

						appType.FeeTypes.Load();

						CmdSwapView currentView; //not used but required as a parameter

						this.SwapView("uccTypes", this.PagePath + "/UseInitialDepositTypesGridMileStone.ascx", out currentView);
						bHandled = true;
					}
					
				}
			}
			catch(Exception generalException) 
			{
				OpenErrorBox(generalException);
			}

			// Set after the try as well, so the caller sees the node as handled even when no
			// suffix matched or parsing threw.
			bHandled = true;
		}

		#endregion Initial Deposit

		#region Additional Deposit

		/// <summary>
		/// Same parsing and loading as the initial deposit loader, but with the additional deposit
		/// prefix, a fixed offset of 18 for the process state key, and the additional deposit grid
		/// controls.
		/// </summary>
		private void LoadAdditionalDepositFeeGrid(string nodeID, out bool bHandled)
		{
			try
			{
				IApplicationType appType = null;
				appType = (IApplicationType) this.CompList.GetByID(m_AppTypeCompId);

				if (appType != null)
				{
					appType.Clear();

					if(nodeID.EndsWith(m_ApplicationTypeNodeSuffix))
					{
						int nApplicationTypeKey = Int32.Parse(nodeID.Substring(m_ADDITIONALDEPOSITPREFIX.Length, nodeID.Length - m_ADDITIONALDEPOSITPREFIX.Length - m_ApplicationTypeNodeSuffix.Length));
						appType.ApplicationTypeKey = nApplicationTypeKey;
						appType.LoadByKey();

						appType.FeeTypes.Load();

						CmdSwapView currentView;		//not used but required as a parameter

						this.SwapView("uccTypes", this.PagePath + "/UseAdditionalDepositFeeTypeGrid.ascx", out currentView);
						bHandled = true;
					}
					else if (nodeID.EndsWith(m_ProcessStateNodeSuffix))
					{
						// Example: with "5*7@" starting at offset 18, the state key is 5 and the
						// application type key is 7.
						int processStateKey = Int32.Parse(nodeID.Substring(18, nodeID.IndexOf("*") - 18));
						int processStateKeyIndex = nodeID.IndexOf("*") + 1;
						int nApplicationTypeKey = Int32.Parse(nodeID.Substring(processStateKeyIndex, nodeID.IndexOf("@") - processStateKeyIndex));
						appType.ApplicationTypeKey = nApplicationTypeKey;

						appType.Load();
						appType.FeeTypes.AddOnProcessState = processStateKey;

						appType.FeeTypes.Load();

						CmdSwapView currentView; //not used but required as a parameter

						this.SwapView("uccTypes", this.PagePath + "/UseAdditionalDepositFeeTypeGridMileStone.ascx", out currentView);
						bHandled = true;
					}
				}
			}
			catch(Exception generalException) 
			{
				OpenErrorBox(generalException);
			}
			
			bHandled = true;
		}

		#endregion Additional Deposit

		#region AtCost

		/// <summary>
		/// At cost variant of the same loader; here the process state key starts at offset 7.
		/// </summary>
		private void LoadAtCostFeeGrid(string nodeID, out bool bHandled)
		{
			try
			{
				IApplicationType appType = null;
				appType = (IApplicationType) this.CompList.GetByID(m_AppTypeCompId);

				if (appType != null)
				{
					appType.Clear();

					if(nodeID.EndsWith(m_ApplicationTypeNodeSuffix))
					{
						int nApplicationTypeKey = Int32.Parse(nodeID.Substring(m_ATCOSTPREFIX.Length, nodeID.Length - m_ATCOSTPREFIX.Length - m_ApplicationTypeNodeSuffix.Length));
						appType.ApplicationTypeKey = nApplicationTypeKey;
						appType.LoadByKey();

						appType.FeeTypes.Load();

						CmdSwapView currentView;		//not used but required as a parameter

						this.SwapView("uccTypes", this.PagePath + "/UseAtCostFeeTypeGrid.ascx", out currentView);
						bHandled = true;
					}
					else if (nodeID.EndsWith(m_ProcessStateNodeSuffix))
					{
						int processStateKey = Int32.Parse(nodeID.Substring(7, nodeID.IndexOf("*") - 7));
						int processStateKeyIndex = nodeID.IndexOf("*") + 1;
						int nApplicationTypeKey = Int32.Parse(nodeID.Substring(processStateKeyIndex, nodeID.IndexOf("@") - processStateKeyIndex));
						appType.ApplicationTypeKey = nApplicationTypeKey;

						appType.Load();
						appType.FeeTypes.AddOnProcessState = processStateKey;

						appType.FeeTypes.Load();

						CmdSwapView currentView; //not used but required as a parameter

						this.SwapView("uccTypes", this.PagePath + "/UseAtCostFeeTypeGridMileStone.ascx", out currentView);
						bHandled = true;
					}
				}
			}
			catch(Exception generalException) 
			{
				OpenErrorBox(generalException);
			}
			bHandled = true;
		}

		#endregion AtCost

		#region Regular

		/// <summary>
		/// Regular fee variant of the same loader; here the process state key starts at offset 8.
		/// </summary>
		private void LoadRegularFeeGrid(string nodeID, out bool bHandled)
		{
			try
			{
				IApplicationType appType = null;
				appType = (IApplicationType) this.CompList.GetByID(m_AppTypeCompId);

				if (appType != null)
				{
					appType.Clear();

					if(nodeID.EndsWith(m_ApplicationTypeNodeSuffix))
					{
						int nApplicationTypeKey = Int32.Parse(nodeID.Substring(m_REGULARPREFIX.Length, nodeID.Length - m_REGULARPREFIX.Length - m_ApplicationTypeNodeSuffix.Length));
						appType.ApplicationTypeKey = nApplicationTypeKey;
						appType.LoadByKey();

						appType.FeeTypes.Load();

						CmdSwapView currentView;		//not used but required as a parameter

						this.SwapView("uccTypes", this.PagePath + "/UseRegularFeeTypeGrid.ascx", out currentView);
						bHandled = true;
					}
					else if (nodeID.EndsWith(m_ProcessStateNodeSuffix))
					{
						int processStateKey = Int32.Parse(nodeID.Substring(8, nodeID.IndexOf("*") - 8));
						int processStateKeyIndex = nodeID.IndexOf("*") + 1;
						int nApplicationTypeKey = Int32.Parse(nodeID.Substring(processStateKeyIndex, nodeID.IndexOf("@") - processStateKeyIndex));
						appType.ApplicationTypeKey = nApplicationTypeKey;

						appType.Load();
						appType.FeeTypes.AddOnProcessState = processStateKey;

						appType.FeeTypes.Load();

						CmdSwapView currentView; //not used but required as a parameter

						this.SwapView("uccTypes", this.PagePath + "/UseRegularFeeTypeGridMileStone.ascx", out currentView);
						bHandled = true;
					}
				}
			}
			catch(Exception generalException) 
			{
				OpenErrorBox(generalException);
			}
			bHandled = true;
		}
		#endregion Regular

		#region Fee Setup Swap Views

		/// <summary>
		/// Finds the first posted control value whose key ends in "ddMinBalance" and swaps the
		/// minimum balance sub-view to match its value. The loop breaks on that first match
		/// whatever its value, so an unrecognized value leaves the current view and later matching
		/// keys are not examined.
		/// </summary>
		public void OnFeeMinBalanceSelect()
		{
			string drpDownValue = null;
			string drpDownKey = null;

			IDictionaryEnumerator dict = this.VContext.ControlValues.GetEnumerator();

			if (dict != null)
				while(dict.MoveNext())
				{
					drpDownKey = dict.Key.ToString();

					if (drpDownKey.EndsWith("ddMinBalance"))
					{
						drpDownValue = dict.Value.ToString();

						//Value
						if (drpDownValue.CompareTo("QtyDecimalValue") == 0)
						{
							this.SwapView("uccMinBal", this.PagePath  + "/UseFeeInitialValueMinBalanceQty.ascx");
							break;
						}
						else if (drpDownValue.CompareTo("QtyCalculationID") == 0)
						{
							this.SwapView("uccMinBal", this.PagePath + "/UseFeeInitialValueMinBalanceFormula.ascx");
							break;
						}
						else
						{
							break;
						}
					}
				}
		}

		/// <summary>
		/// Runs when the initial deposit fee setup page first loads, and combines DisableAddOn's
		/// result into the returned result. The delinquency exemption checkbox is shown only when
		/// the current user holds the "CDR Billing" server license and the page contains that
		/// control.
		/// </summary>
		private Result InitialLoadInitialDepositFeeSetup(bool bAddOn)
		{

			Result result = Result.Success;

			// Disable AddOn if not PM
			result += DisableAddOn();

			if(CurrentUser.HasPurchasedServerLicense("CDR Billing"))
			{
				UseFeeInitialDeposit appletToCustomize = (UseFeeInitialDeposit) Page as UseFeeInitialDeposit;

				CheckBox cbInsp = (CheckBox) appletToCustomize.FindControl("cbDelinquencyExempt");
				
				if(cbInsp != null)
				{
					cbInsp.Visible = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Additional deposit counterpart, with the same license check made on its own page type.
		/// </summary>
		private Result InitialLoadAdditionalFeeSetup(bool bAddOn)
		{

			Result result = Result.Success;
			// Disable AddOn if not PM
			result += DisableAddOn();

			if(CurrentUser.HasPurchasedServerLicense("CDR Billing"))
			{
				UseFeeAdditionalDeposit appletToCustomize = (UseFeeAdditionalDeposit) Page as UseFeeAdditionalDeposit;

				CheckBox cbInsp = (CheckBox) appletToCustomize.FindControl("cbDelinquencyExempt");
				
				if(cbInsp != null)
				{
					cbInsp.Visible = true;
				}
			}

			return result;
		}

		/// <summary>
		/// After DisableAddOn, calls SwapAtCostSetup so the inspection or review grid matches the
		/// loaded fee type; both results are combined.
		/// </summary>
		private Result InitialLoadAtCostFeeSetup(bool bAddOn)
		{
			Result result = Result.Success;

			// Disable AddOn if not PM
			result += DisableAddOn();
			result += SwapAtCostSetup();

			return result;
		}

		/// <summary>
		/// Copies the UsedFor value of the fee type stored under m_FeeType into ebUsedFor, then
		/// shows the inspection grid or the review grid. Any other UsedFor value leaves
		/// uccSwapInspectionReview unchanged, and nothing happens when no fee type is stored.
		/// </summary>
		public Result SwapAtCostSetup()
		{
			Result result = Result.Success;

			IFeeType feeType = (IFeeType) this.CompList.GetByID(m_FeeType);

			if (feeType != null)
			{
				result += SetControlValue("ebUsedFor", feeType.UsedFor);

				if (feeType.UsedFor == FeeTypeUsedFor.Inspection)
				{
					this.SwapView("uccSwapInspectionReview", this.PagePath + "/UseFeeAtCostInspectionGrid.ascx");
				}
				else if (feeType.UsedFor == FeeTypeUsedFor.Review)
				{
					this.SwapView("uccSwapInspectionReview", this.PagePath + "/UseFeeAtCostReviewGrid.ascx");
				}
			}

			return result;
		}

		/// <summary>
		/// Opens the inspection type picker. The child receives true and the application type key,
		/// loaded first so the key is current. The opener's source ID goes into the session so the
		/// shared close handler can tell which grid asked.
		/// </summary>
		public Result OnFeeInspectionTypePopup()
		{
			Result result = Result.Success;

			object[] pPassedValues = new object[2];

			pPassedValues[0] = true;

			IApplicationType lApplType = null;
			lApplType = (IApplicationType) this.CompList.GetByID(m_AppTypeCompId);

			if (lApplType != null)
			{
				lApplType.Load();
				pPassedValues[1] = lApplType.ApplicationTypeKey;

				this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;

				result = CallChildApplet("Welririx.CDR.Use.UseInspectionTypePopupApplet", new EventDelegate(OnFeeInspectionReviewPopupClose), pPassedValues);
			}

			return result;
		}

		/// <summary>
		/// Same as the inspection popup but opens the review type picker; both close through
		/// OnFeeInspectionReviewPopupClose.
		/// </summary>
		public Result OnFeeReviewTypePopup()
		{
            Result result = Result.Success;

			object[] pPassedValues = new object[2];

			pPassedValues[0] = true;

			IApplicationType lApplType = null;
			lApplType = (IApplicationType) this.CompList.GetByID(m_AppTypeCompId);

			if (lApplType != null)
			{
				lApplType.Load();
				pPassedValues[1] = lApplType.ApplicationTypeKey;
				this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;

				result = CallChildApplet("Welririx.CDR.Use.UseReviewTypePopupApplet", new EventDelegate(OnFeeInspectionReviewPopupClose), pPassedValues);
			}

			return result;
		}

		
		/// <summary>
		/// Acts only when val[0] is a GridState with at least one selected row and a selected key
		/// greater than 1, so a key of 1 is ignored. The session source picks the target: a source
		/// ending in "gridFeeTypeInspection" adds an inspection type link, and one ending in
		/// "gridFeeTypeReview" adds a review type link. A key the fee type already holds shows a
		/// message instead.
		/// </summary>
		public Result OnFeeInspectionReviewPopupClose(params object[] val)
		{
			Result result = Result.Success;

			bool bTypeExists = false;

			if ((val != null) && (val.Length > 0) && (val[0] is GridState))
			{
				GridState LookupResults = val[0] as GridState;

				if (LookupResults != null)
				{
					if (LookupResults.SelectedRows.Count > 0)
					{
						string source = (string)VContext.Session[this.SessionPopupSource];
						if (int.Parse(LookupResults.SelectedKey.ToString()) > 1)
						{   
							
							if (source.EndsWith("gridFeeTypeInspection"))
							{
								IFeeType feeType = (IFeeType)this.CompList.GetByID(m_FeeType);
								if (feeType != null)
								{
									int inspectionTypeKey = (int)LookupResults.SelectedKey;

									//Check the inspection type does not already exist in the fee type. Add if not.
									foreach (IFeeInspectionTypeLink selectedInspectionType in feeType.InspectionTypes)
									{
										if (selectedInspectionType.InspectionType.InspectionTypeKey == inspectionTypeKey)
										{
											bTypeExists = true;
											break;
										}
									}

									if (!bTypeExists)
									{
										// The link is added to the collection before its key is
										// set, and the grid state is then refreshed so the new row
										// shows.
										IFeeInspectionTypeLink feeInspectionTypeLink = (IFeeInspectionTypeLink)this.NewComponent("Welririx.CDR.Use.FeeInspectionTypeLink");
										if (feeInspectionTypeLink != null)
										{
											feeType.InspectionTypes.Add(feeInspectionTypeLink);

											feeInspectionTypeLink.InspectionType.InspectionTypeKey = (int)LookupResults.SelectedKey;

											// The grid is found by a control ID containing this
											// name; if none is found, the link is still added but
											// no refresh happens.
											GridState gridFeeTypeInspection = (GridState)this.GetControlValueContaining("gridFeeTypeInspection");
											if (gridFeeTypeInspection != null)
											{
												gridFeeTypeInspection.Refresh(true);
											}
										}
									}
									else
									{
										//message already exists
										OpenMessageBox("Inspection Type already exists within this Fee Type.");
									}

								}
							}
							else if (source.EndsWith("gridFeeTypeReview"))
							{
								IFeeType feeType = (IFeeType)this.CompList.GetByID(m_FeeType);
								if (feeType != null)
								{
									int reviewTypeKey = (int)LookupResults.SelectedKey;

									//Check the review type does not already exist in the fee type. Add if not.
									foreach (IFeeReviewTypeLink selectedReviewType in feeType.ReviewTypes)
									{
										if (selectedReviewType.ReviewType.ReviewTypeKey == reviewTypeKey)
										{
											bTypeExists = true;
											break;
										}
									}

									if (!bTypeExists)
									{
										IFeeReviewTypeLink feeReviewTypeLink = (IFeeReviewTypeLink)this.NewComponent("Welririx.CDR.Use.FeeReviewTypeLink");
										if (feeReviewTypeLink != null)
										{
											// Mirrors the inspection branch: add the link, set the
											// review key, then refresh the review grid.
											feeType.ReviewTypes.Add(feeReviewTypeLink);

											feeReviewTypeLink.ReviewType.ReviewTypeKey = (int)LookupResults.SelectedKey;

											GridState gridFeeTypeReview = (GridState)this.GetControlValueContaining("gridFeeTypeReview");
											if (gridFeeTypeReview != null)
											{
												gridFeeTypeReview.Refresh(true);
											}
										}
									}
									else
									{
										//message already exists
										OpenMessageBox("Review Type already exists within this Fee Type.");
									}

								}
							}
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Each dropdown swaps its own container independently: ddbFeeValue picks the formula or
		/// decimal view for uccValueSwap, and ddbFeeQty does the same for uccQtySwap. Both values
		/// must be present, or neither view changes.
		/// </summary>
		public Result OnAdditionalDepositQtyValueSwap()
		{
			Result result = Result.Success;

			string valueDropDownValue = (string) GetControlValueContaining("ddbFeeValue");
			string qtyDropDownValue = (string) GetControlValueContaining("ddbFeeQty");

			if ((valueDropDownValue != null) && (qtyDropDownValue != null))
			{
				//Value
				if (valueDropDownValue == "ValCalculationID")
				{
					this.SwapView("uccValueSwap", this.PagePath + "/UseFeeSetupValueCalcID.ascx");
				}

				if (valueDropDownValue == "ValDecimalValue")
				{
					this.SwapView("uccValueSwap", this.PagePath + "/UseFeeSetupValue.ascx");
				}

				//Qty
				if (qtyDropDownValue == "QtyCalculationID")
				{
					this.SwapView("uccQtySwap", this.PagePath + "/UseFeeSetupQtyCalcID.ascx");
				}

				if (qtyDropDownValue == "QtyDecimalValue")
				{
					this.SwapView("uccQtySwap", this.PagePath + "/UseFeeSetupQty.ascx");
				}
			}
 
			return result;
		}

		/// <summary>
		/// The formula views depend on ddbTestUsedFor, which is compared with the inspection and
		/// review node display texts; the decimal views do not depend on it. For example, the
		/// review text with "ValCalculationID" and "QtyDecimalValue" loads the review value formula
		/// and the decimal quantity view. All three dropdown values must be present.
		/// </summary>
		public Result OnAtCostFeeQtyValueSwap()
		{
			Result result = Result.Success;

			string usedForDropDownValue = (string) GetControlValueContaining("ddbTestUsedFor");
			string valueDropDownValue = (string) GetControlValueContaining("ddbFeeValue");
			string qtyDropDownValue = (string) GetControlValueContaining("ddbFeeQty");

			if ((usedForDropDownValue != null) && (valueDropDownValue != null) && (qtyDropDownValue != null))
			{
                                if (usedForDropDownValue == m_InspectionDetailsNodeDisplayText)
				{
					//Value
					if (valueDropDownValue == "ValCalculationID")
					{
						this.SwapView("uccValueSwap", this.PagePath + "/UseFeeAtCostInspectionValueFormula.ascx");
					}
					
					//Qty
					if (qtyDropDownValue == "QtyCalculationID")
					{
						this.SwapView("uccQtySwap", this.PagePath + "/UseFeeAtCostInspectionQtyFormula.ascx");
					}
				}
				else if (usedForDropDownValue == m_ReviewDetailsNodeDisplayText)
				{
					//Value
					if (valueDropDownValue == "ValCalculationID")
					{
						this.SwapView("uccValueSwap", this.PagePath + "/UseFeeAtCostReviewValueFormula.ascx");
					}
					
					//Qty
					if (qtyDropDownValue == "QtyCalculationID")
					{
						this.SwapView("uccQtySwap", this.PagePath + "/UseFeeAtCostReviewQtyFormula.ascx");
					}
				}
				
				//Qty
				if (qtyDropDownValue == "QtyDecimalValue")
				{
					this.SwapView("uccQtySwap", this.PagePath + "/UseFeeAtCostQtyDecimal.ascx");
				}

				//Value
				if (valueDropDownValue == "ValDecimalValue")
				{
					this.SwapView("uccValueSwap", this.PagePath + "/UseFeeAtCostValueDecimal.ascx");
				}
			}
 
			return result;
		}

		#endregion Fee Setup Swap Views

		#region CalcIDPopups

		/// <summary>
		/// Records the source control in the session and opens the formula picker for the minimum
		/// balance field. The three numeric arguments are passed as given, and the result returns
		/// through FeeSetupCalcIDPopupClosed.
		/// </summary>
		public Result OnFeeMinBalanceValueCalcIDPopup()
		{
			Result result = Result.Success;

			this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;
			result = CallChildApplet("Welririx.CDR.Use.UseFeeSetupCalcIDPopupApplet", new EventDelegate(FeeSetupCalcIDPopupClosed), "Welririx.CDR.Use.UseApplication", "MinimumBalance", "Formula Popup", 9901, 9903, 9902);
			return result;
		}

		/// <summary>
		/// Same picker for the inspection at cost fee value. The formula popups below differ only
		/// in field name and numeric arguments.
		/// </summary>
		public Result OnFeeInspectionValueCalcIDPopup()
		{
			Result result = Result.Success;

			this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;
			result = CallChildApplet("Welririx.CDR.Use.UseFeeSetupCalcIDPopupApplet", new EventDelegate(FeeSetupCalcIDPopupClosed), "Welririx.CDR.Use.UseApplication", "InspectionAtCostFeeValue", "Formula Popup", 9905, 9907, 9906);
			return result;
		}

		public Result OnFeeReviewValueCalcIDPopup()
		{
			Result result = Result.Success;

			this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;
			result = CallChildApplet("Welririx.CDR.Use.UseFeeSetupCalcIDPopupApplet", new EventDelegate(FeeSetupCalcIDPopupClosed), "Welririx.CDR.Use.UseApplication", "ReviewAtCostFeeValue", "Formula Popup", 9913, 9915, 9914);
			return result;
		}

		public Result OnFeeInspectionQtyCalcIDPopup()
		{
			Result result = Result.Success;

			this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;
			result = CallChildApplet("Welririx.CDR.Use.UseFeeSetupCalcIDPopupApplet", new EventDelegate(FeeSetupCalcIDPopupClosed), "Welririx.CDR.Use.UseApplication", "InspectionAtCostFeeQty", "Formula Popup", 9909, 9911, 9910);
			return result;
		}

		public Result OnFeeReviewQtyCalcIDPopup()
		{
			Result result = Result.Success;

			this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;
			result = CallChildApplet("Welririx.CDR.Use.UseFeeSetupCalcIDPopupApplet", new EventDelegate(FeeSetupCalcIDPopupClosed), "Welririx.CDR.Use.UseApplication", "ReviewAtCostFeeQty", "Formula Popup", 9917,9919, 9918);
			return result;
		}

		#endregion Fee Setup Popups

		#region Fee Type Description Popups

		/// <summary>
		/// Builds a new fee type carrying the current application type key and the description from
		/// the stored fee type's InitialDepositFeeLibraryType, then passes it to the description
		/// picker. If any of the three components is missing, no popup opens and Success is
		/// returned.
		/// </summary>
		public Result OnInitialDepositFeeTypePopup()
		{
			Result result = Result.Success;

			this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;

			IFeeType feeType = (IFeeType)this.NewComponent("Welririx.CDR.Use.FeeType");

			IApplicationType applType = (IApplicationType) this.CompList.GetByID(m_AppTypeCompId);
			IFeeType parentFeeType	  = (IFeeType) this.CompList.GetByID(m_FeeType);

			if ((feeType != null) && (applType != null) && (parentFeeType != null))
			{
				feeType.ApplicationType.ApplicationTypeKey = applType.ApplicationTypeKey;
                feeType.FeeDescription = parentFeeType.InitialDepositFeeLibraryType.FeeDescription;
				result = CallChildApplet("Welririx.CDR.Use.UseFeeDescPopupApplet", new EventDelegate(ReturnInitialDepsoit), feeType);
			}

			return result;
		}

		/// <summary>
		/// Unlike the initial deposit version, this passes the stored fee type itself after
		/// reloading it.
		/// </summary>
		public Result OnAtCostFeeTypePopup()
		{
			Result result = Result.Success;

			this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;

			IFeeType feeType = (IFeeType) this.CompList.GetByID(m_FeeType);

			if (feeType != null)
			{
				feeType.Load();
				result = CallChildApplet("Welririx.CDR.Use.UseFeeDescPopupApplet", new EventDelegate(ReturnInitialDepsoit), feeType);
			}

			return result;
		}

		/// <summary>
		/// Close handler for both description popups: it writes cell index 2 of the first selected
		/// row into the control whose ID was saved in the session. It needs a GridState, a saved
		/// source and a non-null selected key; otherwise it returns Success and changes nothing.
		/// </summary>
		public Result ReturnInitialDepsoit(params object[] info)
		{
			if ((info != null) && (info.Length > 0) && (info[0] is GridState) && (this.VContext.Session[this.SessionPopupSource] != null))
			{
				GridState LookupResults = info[0] as GridState;
				string source = (string)VContext.Session[this.SessionPopupSource];
				
				if (LookupResults.SelectedKey != null)
				{
					return SetControlValue(source, LookupResults.SelectedRows[0].Cells[2].Value.ToString());
				}
			}
			return Result.Success;
		}

		#endregion Fee Type Description Popups

		/// <summary>
		/// Starts adding an at cost fee type from the process manager tree. The node ID comes from
		/// the tree's action node when NodeTypeMatch reports the click as handled, otherwise from
		/// the saved "FeeTypeNode" state, and an empty ID yields error 21. Application type nodes
		/// open the modal with IsMileStone false. Process state nodes first load the process state
		/// and open the modal with IsMileStone true only if that load succeeds.
		/// </summary>
		public Result OnAddAtCostFeeType()
		{ 
			Result result = Result.Success;
            try
			{
				TreeSelectionState selectionState = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;

				if (selectionState != null)
				{
					string nodeID = "";
					bool bHandled = false;

					result = NodeTypeMatch(selectionState, "gridFeeTypes", "gcProcess1", m_ATCOSTPREFIX, out bHandled);

					if (result.IsSuccess)
					{
						if (bHandled)
						{
							nodeID = selectionState.ActionNodeId;
						}
						else if(this.GetStateValue("FeeTypeNode") != null)
						{
							nodeID = this.GetStateValue("FeeTypeNode").ToString();
						}

						if (nodeID.Length == 0)
						{
							result += new Result(21, ResultSeverity.Error, "Invalid Node Selection");
						}
						else
						{
							// Creates and registers the application type component if no earlier
							// step did, so the branches below can use it.
							IApplicationType appType = (IApplicationType) CompList.GetByID(m_AppTypeCompId);
							if(appType == null) 
							{
								appType = (IApplicationType) NewComponent(ApplicationTypeMoniker);
								CompList.Add(appType, m_AppTypeCompId);
							}

							// Saved under the same ID that holds the fee type component in
							// CompList.
							SaveStateValue(m_FeeType, "AtCost");

							// this means we clicked right click->Add from an application type level
							if(nodeID.EndsWith(m_ApplicationTypeNodeSuffix)) 
							{
								IFeeType feeType = (IFeeType) NewComponent("Welririx.CDR.Use.FeeType");
								// Remove before Add so the m_FeeType slot holds only the fresh fee
								// type.
								CompList.RemoveByID(m_FeeType);
								CompList.Add(feeType, m_FeeType);
								// The key is read between the prefix and the first '@'; for prefix
								// + "42@" + rest it is 42.
								feeType.ApplicationType.ApplicationTypeKey = Int32.Parse(nodeID.Substring(m_ATCOSTPREFIX.Length, nodeID.IndexOf("@")-m_ATCOSTPREFIX.Length));
					
								SaveStateValue("PROCESSSTATE", "Fees");
								this.IsMileStone = false;
								this.SaveStateValue("CurrentPage", "UseFeeAtCost.aspx");
								this.SaveStateValue("CurrentMode", "Add");
								result = OpenModalWindow(PagePath + "/UseFeeAtCost.aspx", 560, 496, "At Cost Fee Type");
							}
							else if(nodeID.EndsWith(m_ProcessStateNodeSuffix))
							{
								// Here the state key starts right after the at cost prefix; for
								// prefix + "12*34@" the state key is 12 and the application type
								// key is 34.
								int processStateKey = Int32.Parse(nodeID.Substring(m_ATCOSTPREFIX.Length, nodeID.IndexOf("*")-m_ATCOSTPREFIX.Length));
								int nOffset = nodeID.IndexOf("*")+1;
								int applicationTypeKey = Int32.Parse(nodeID.Substring(nOffset, nodeID.IndexOf("@")-nOffset));
			
								appType.ApplicationTypeKey = applicationTypeKey;
								appType.FeeTypes.ApplicationType = applicationTypeKey;
								appType.FeeTypes.AddOnProcessState = processStateKey;

								result = appType.FeeTypes.Load();

								IFeeType feeType = (IFeeType) NewComponent("Welririx.CDR.Use.FeeType");
								CompList.RemoveByID(m_FeeType);
								CompList.Add(feeType, m_FeeType);

								feeType.Clear();
								feeType.AddOnProcessState.ProcessStateKey = processStateKey;
								feeType.ApplicationType.ApplicationTypeKey = applicationTypeKey;
								feeType.FeeTypeKey = 1;
								feeType.FeeLibraryType.CDRProductFamily = CDRProductFamily.Use;
								// The modal opens only if this load succeeds; a failure is
								// returned in result.
								result = feeType.AddOnProcessState.LoadByKey();

								if (result.IsSuccess)
								{
									this.IsMileStone = true;

									this.SaveStateValue("PROCESSSTATE", "Fees");
									this.SaveStateValue("CurrentPage", "UseFeeAtCost.aspx");
									this.SaveStateValue("CurrentMode", "Add");
									result = OpenModalWindow(PagePath + "/UseFeeAtCost.aspx", 560, 496, "At Cost Fee Type");
								}

							}
				
						}
					}
				}
			}
			catch(Exception generalException)
			{
				OpenErrorBox(generalException);
			}
			return result;
		}
	}
}
