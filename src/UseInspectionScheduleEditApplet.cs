/*
 * Controls a modal editor for one periodic inspection schedule setup. InitView puts the setup
 * component into CompList under "InspectionSchedule", saves its application type key, add-on
 * process state key and fixed-state flag, and opens the page. InitialLoad locks the process state
 * box when needed and adds a time-scheduling child applet bound to the schedule's time-schedule
 * key. The three popups (process state, inspection type, condition formula) write their picks back
 * to page controls and, for keys, to the component. OnSaveInspectionSchedule resolves the lookups,
 * saves the time-schedule child first, copies its key, adds or updates the setup, and closes with
 * the application type and process state keys.
 */
using System;
using System.Reflection; // for Assembly

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Controller for UseInspectionScheduleEdit page.
	/// </summary>
	public class UseInspectionScheduleEditApplet : ChildVisualApplet
	{
		#region Constants
		private const string m_InspectionScheduleSetupCompId = "InspectionSchedule";
		/// <summary>
		/// The CompList ID under which every method here stores and fetches the schedule component.
		/// </summary>
		private const string m_INSPECTIONSCHEDULE = "InspectionSchedule";
		private const string m_Moniker_PeriodicInspectionScheduleSetup = "Welririx.CDR.Use.PeriodicInspectionScheduleSetup";		
		private const string m_Moniker_PeriodicInspectionScheduleSetupCollection = "Welririx.CDR.Use.PeriodicInspectionScheduleSetupCollection"; 
		#endregion

		protected override string PageUrl 
		{
			get
			{
				// The modal page that InitView opens.
				return this.PagePath+"/UseInspectionScheduleEdit.aspx";
			}
		}
			
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			// Clears the state keys that InitView saves.
			ClearStateValue("ApplicationTypeKey");
			ClearStateValue("AddOnProcessStateKey");
			ClearStateValue("CurrentPage");
			ClearStateValue("FixedProcessState");

		}

		public Result InitView(object oInspectionSchedule, bool bFixedPS)
		{
			Result result = Result.Success; 

			try
			{
				// The component is added even when it is null; in that case no state is saved, no
				// window opens, and Success is returned.
				CompList.Add((IComponent)oInspectionSchedule, m_INSPECTIONSCHEDULE);
				if (oInspectionSchedule != null)
				{
					// The application type and add-on process state must be set on the component;
					// an exception here is shown in an error box and the result stays Success.
					this.SaveStateValue("ApplicationTypeKey", ((IPeriodicInspectionScheduleSetup)oInspectionSchedule).ApplicationType.ApplicationTypeKey);
					this.SaveStateValue("AddOnProcessStateKey", ((IPeriodicInspectionScheduleSetup)oInspectionSchedule).AddOnProcessState.ProcessStateKey);
					this.SaveStateValue("FixedProcessState", bFixedPS);
					// InitialLoad configures controls only when this value names the home page.
					this.SaveStateValue("CurrentPage", "UseInspectionScheduleEdit.aspx");

					result = this.OpenModalWindow(this.PageUrl,800,676, "Periodic Inspection Schedule" );
				}
			}
			catch(Exception e)
			{
				this.OpenErrorBox(e);
			}

			return result;
		}

		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			if (result.IsSuccess)
			{
				string strCurrentPage = (string)GetStateValue("CurrentPage");

				// if the current page is the home page,
				// then need to set the control values
				if (strCurrentPage.CompareTo("UseInspectionScheduleEdit.aspx") == 0) 
				{
					// Retrieve the current primary key from state, and
					// retrieve the PrimaryKey component from the component list
					IPeriodicInspectionScheduleSetup oPeriodicSchedule = (IPeriodicInspectionScheduleSetup)CompList.GetByID(m_INSPECTIONSCHEDULE);

					// Disable the Process State if they clicked New from a Process State applet 
					//
					bool bFixedPS = (bool)GetStateValue("FixedProcessState");
					// A fixed process state disables ebAddOn, so the user cannot change it; a
					// missing control is skipped.
					if (bFixedPS)
					{
						EditBox ebPS =  (EditBox)FindControl("ebAddOn");
						if (ebPS != null)
						{
							ebPS.Enabled = false;
						}
					}

					// Add the time scheduling applet
					VisualDelegate oVisualDelegate = (VisualDelegate)FindChild(@"Welririx.Resources.TimeSchedulingApplet");
					// The FindChild check keeps later loads from adding a second time-scheduling
					// child.
					if (oVisualDelegate == null)
					{
						// The child applet goes into the uccTimeSchedule container and is bound to
						// the component's TimeSchedule.TimeScheduleKey path, with false as its
						// single argument.
						result = this.AddChildAppletEx(null,@"Welririx.Resources.TimeSchedulingApplet","uccTimeSchedule", "InspectionSchedule.TimeSchedule.TimeScheduleKey", new object[]{false});
					}
				}
			
			}
			return result;
		}

		public Result OnSaveInspectionSchedule()
		{
			Result result = Result.Success;
			IPeriodicInspectionScheduleSetup oPeriodicSchedule;

			// First, make sure that we created the primary key component in
			// our collection, otherwise, things will crash
			oPeriodicSchedule = (IPeriodicInspectionScheduleSetup)CompList.GetByID(m_INSPECTIONSCHEDULE);

			// specify the entity when coming back from the popup screen 
			// and make sure that the Code is not empty.
			if(oPeriodicSchedule != null)
			{
				// The process state gets the schedule's application type before it is cleared or
				// loaded by ID.
				oPeriodicSchedule.AddOnProcessState.ApplicationType = oPeriodicSchedule.ApplicationType;
				// A blank or whitespace code clears the process state; any other code reloads it
				// by ID.
				if(oPeriodicSchedule.AddOnProcessState.Code.Trim() == String.Empty)
				{
					oPeriodicSchedule.AddOnProcessState.Clear();
				}
				else
				{
					oPeriodicSchedule.AddOnProcessState.LoadByID();
				}
				
				// The inspection type is reloaded only when its code is neither empty nor a single
				// space and its key is still 1 or less; for example, code "INS" with key 1 loads,
				// while key 42 set by InspectionTypePopupClosed skips the load.
				if ( (oPeriodicSchedule.InspectionType.Code.Length > 0 ) && ( oPeriodicSchedule.InspectionType.Code.CompareTo(" ") != 0 ) && (oPeriodicSchedule.InspectionType.InspectionTypeKey <=1))
					oPeriodicSchedule.InspectionType.LoadByID();
			}
			// Saving goes ahead only when page validation passes and the component exists.
			if ( ValidatePageControls() && oPeriodicSchedule != null)
			{						
				// Save the time Schedule control First
				//
				result = SaveTimeSchedule();
				if (result.IsSuccess)
				{
					// Set the Primary Key from the uccTimeSchedule child to the InspectionSchedule obj
					oPeriodicSchedule.TimeSchedule.TimeScheduleKey = GetTimeScheduleKey();

					// Once this obj is saved, add it to the [ComponentList]. Just calling oUnitType.Update(),
					// won't add it to our collection. UseApplication uses that collection to update
					// Additional Data.
					int periodicInspectionScheduleSetupKey = oPeriodicSchedule.PeriodicInspectionScheduleSetupKey;
					// A key above 1 means an existing record, which is updated together with its
					// collections; otherwise a new record is added without processing collections.
					if (periodicInspectionScheduleSetupKey > 1)
					{
						oPeriodicSchedule.ProcessCollectionsRecursively = true;
						result = oPeriodicSchedule.UpdatePeriodicInspectionScheduleSetup();
					}
					else
					{
						oPeriodicSchedule.ProcessCollectionsRecursively = false;
						result = oPeriodicSchedule.AddPeriodicInspectionScheduleSetup();		
					}

					if (result.IsSuccess)
					{
						//Get the flag
						bool bFixedProcessState = (bool)GetStateValue("FixedProcessState");
						// The default is 1 unless the process state was fixed when the editor
						// opened.
						int nProcessStateKey = 1;

						if (bFixedProcessState && oPeriodicSchedule.AddOnProcessState != null)
						{
							nProcessStateKey = oPeriodicSchedule.AddOnProcessState.ProcessStateKey;
						}

						//Pass The Application Type and ProcessState
						result = this.CloseModalView(true,new object[]{oPeriodicSchedule.ApplicationType.ApplicationTypeKey, nProcessStateKey});
					}
				}


			}

			return result;
		}

		public Result OnCloseInspectionSchedule()
		{
			// Closes the modal view without saving or returning values.
			return this.CloseModalView();
		}

		private Result SaveTimeSchedule()
		{
			Result result = Result.Success;

			try
			{
				// If the uccTimeSchedule has the children and needs save
				VisualDelegate oVisualDelegate = (VisualDelegate)FindChild(@"Welririx.Resources.TimeSchedulingApplet");
				if (oVisualDelegate != null)
				{
					// Returns the child's OnValidate result directly; with no child, Success is
					// returned.
					return this.CallChildApplet(oVisualDelegate,"OnValidate");									
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
				// Error code 1 with a fixed message; the exception is also shown in an error box.
				result = new Result(1, ResultSeverity.Error, "Failed to save the time schedule.", e);
			}
			return result;
		}
		
		
		private int GetTimeScheduleKey()
		{
			int iTimeScheduleKey = 0;
			Result result = Result.Success;

			try
			{
				VisualDelegate oVisualDelegate = (VisualDelegate)FindChild(@"Welririx.Resources.TimeSchedulingApplet");
				if (oVisualDelegate != null)
				{
					// that should update our component also
					object oKey = GetDelegateProperty(oVisualDelegate, "PrimaryKey");
					if (oKey != null)
					{
						// Unboxes the child's PrimaryKey, so a non-int value throws and is caught,
						// which leaves 0.
						iTimeScheduleKey = (int)oKey;
					}
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return iTimeScheduleKey;
		}
		public Result OnProcessStatePopup()
		{
			Result result = Result.Success;

			object oApptype = GetStateValue("ApplicationTypeKey");

			// Without a saved application type key, no popup opens.
			if (oApptype != null)
			{
				// Opens the process state picker with true and the application type key.
				result = this.CallChildApplet(@"Welririx.CDR.Use.UseProcessStatePopupApplet",new EventDelegate(this.OnInspectionTypeAddOnPopupClosed), new object[]{true, oApptype});
			}

			return result;
		}
		public Result OnInspectionTypeAddOnPopupClosed(params object[] info)
		{
			Result result = Result.Success;

			try
			{
				// update the control and component
				string strValue = "";

				if (info != null &&
					info.Length > 0 &&
					info[0] is GridState)
				{
					GridState gs = info[0] as GridState;
					if(gs != null && gs.SelectedRows.Count > 0)
					{
						foreach ( GridState.GridCell gc in gs.SelectedRows[0].Cells ) 
						{
							// Only the "ApplicationProcessState.Code" cell of the first selected
							// row is used.
							if (gc.Column.ID != null && gc.Column.Bind.CompareTo("ApplicationProcessState.Code") == 0) 
							{
								strValue = (gc.Value).ToString();
								break;
							}
						}
					}					

					// With no code found, ebAddOn keeps its value and Success is returned.
					if (strValue != "")
					{						
						result = SetControlValue("ebAddOn", strValue);
					}
				}
			}
			catch (Exception e)
			{
				this.OpenErrorBox(e);
			}

			return result;
		}
		public Result OnInspectionTypePopup()
		{
			Result result = Result.Success;

			// Unboxes the key that InitView saved; this method does not catch a failure here.
			int applicationTypeKey = (int)GetStateValue("ApplicationTypeKey");
			
			result = this.CallChildApplet(@"Welririx.CDR.Use.UseInspectionTypePopupApplet", new EventDelegate(this.InspectionTypePopupClosed), new object[]{true, applicationTypeKey});

			return result;
		}

		public Result InspectionTypePopupClosed(params object[] info)
		{

			if (info != null &&
				info.Length > 0 &&
				info[0] is GridState)
			{
				GridState gs = info[0] as GridState;
				IPeriodicInspectionScheduleSetup periodicSched 	= 	(IPeriodicInspectionScheduleSetup)CompList.GetByID(m_INSPECTIONSCHEDULE);
					
				if ( gs != null && gs.SelectedRows.Count > 0 ) 
				{
					foreach ( GridState.GridRow gr in gs.SelectedRows )
					{
						foreach ( GridState.GridCell gc in gr.Cells ) 
						{
							if (gc.Column.ID != null) 
							{
								// Key The Hidden Control for the record we 
								// are back with the selected record
								// 2003/11/11, for retrive the PrimaryKey from InspectionType will loose info in ApplicationType
								// So for the primary key, just save into Work object.

								if (gc.Column.Bind.CompareTo("InspectionType.InspectionTypeKey") == 0)
								{							
									// The key is only stored on the component; the control shows
									// the code from the other cell.
									int inspectionTypeKey = int.Parse((gc.Value).ToString());

									// Keys of 1 or less are ignored, as is a missing component.
									if (inspectionTypeKey > 1 & periodicSched != null)
									{
										periodicSched.InspectionType.InspectionTypeKey = inspectionTypeKey;
									}
								}

								// for identification
								else if (gc.Column.Bind.CompareTo("InspectionType.Code") == 0)
								{
									// The code cell fills the visible inspection type box.
									this.SetControlValue("ebInspectionType",(gc.Value).ToString());
								}
							}
						}

					}
				}
			}


			// Always returns Success, even when nothing was selected.
			return Result.Success;
		}
		public Result OnConditionFormulaPopup()
		{
			Result result = Result.Success;

			// Opens the formula picker for the AddOnCondition field of UseApplication;
			// ConditionFormulaPopupClosed receives the result.
			result = this.CallChildApplet(@"Welririx.CDR.Use.UseFeeSetupCalcIDPopupApplet",new EventDelegate(this.ConditionFormulaPopupClosed), new object[]{true, "Welririx.CDR.Use.UseApplication","AddOnCondition", -1, "Formula Popup",7189,7190,7191});

			return result;
		}
		public Result ConditionFormulaPopupClosed(params object[] val)
		{
			Result result = Result.Success;

			try
			{
				if (val != null &&
					val.Length > 0 &&
					val[0] is GridState)
				{
					GridState gs = val[0] as GridState;
					if (gs != null && gs.SelectedKey != null)
					{
						// The selected key is parsed as an int; only keys above 1 are applied.
						int nHandlerKey = int.Parse(gs.SelectedKey.ToString());
						if (nHandlerKey > 1)
						{
							IPeriodicInspectionScheduleSetup oPeriodicSchedule = (IPeriodicInspectionScheduleSetup)CompList.GetByID(m_INSPECTIONSCHEDULE);
							if (oPeriodicSchedule != null)
							{
								oPeriodicSchedule.AddOnConditionFormula.HandlerKey = nHandlerKey;
							}

							// The box shows the first cell of the first selected row, even if no
							// component was found.
							result = this.SetControlValue("ebCondFormula", gs.SelectedRows[0].Cells[0].Value);						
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
	}
}
