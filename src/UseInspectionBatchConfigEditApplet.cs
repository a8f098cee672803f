/*
 * Drives a modal dialog that edits one periodic inspection batch configuration. One InitView
 * overload registers a collection and a new configuration in CompList and marks the edit as new.
 * The other registers an existing configuration. The popup methods call child applets and record
 * the launching control in the session; their close handlers use that record to write the
 * selection back into controls. OnSaveInspectionSchedule validates the page, saves the embedded
 * time schedule, copies its key into the configuration, then updates or adds it inside a
 * transaction before closing the dialog.
 */
namespace Welririx.CDR.Use
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.Security;
	/// <summary>
	/// Summary description for UseInspectionBatchConfigEditApplet.
	/// </summary>
	/// 
	public class UseInspectionBatchConfigEditApplet : Welririx.UI.Web.ChildVisualApplet
	{
		#region Constants
		/// <summary>
		/// Keys for the edited configuration and its parent collection in CompList, and for the
		/// IsNew state value that CleanUpStateSettings clears.
		/// </summary>
		private const string m_BatchConfiguration = "BatchConfig";
		private const string m_BatchConfigurations = "BatchConfigs";
		private const string m_IsNew = "IsNew";
		#endregion Constants

		#region Public Methods
		/// <summary>
		/// Add path: col is the collection that receives the new configuration after a successful
		/// save (see UpdateCollection), and obj is the new configuration. A failed cast to
		/// IComponent is shown in an error box, and Success is still returned.
		/// </summary>
		public Result InitView(object col,  object obj)
		{
			Result result = Result.Success;

			try
			{
				CompList.Add((IComponent)col,m_BatchConfigurations);
				CompList.Add((IComponent)obj,m_BatchConfiguration);
				SaveStateValue(m_IsNew, true);
				result =  OpenModalWindow(PageUrl, 800, 418, "Periodic Inspection Batch Configuration");
			}
			catch (Exception exp)
			{
				OpenErrorBox(exp);
			}

			return result;
		}

		/// <summary>
		/// Edit path: no collection is registered, so UpdateCollection leaves nothing to append. A
		/// null obj opens no window and returns Success. A wrong type throws on the cast and goes
		/// to the error box.
		/// </summary>
		public Result InitView(object obj)
		{
			Result result = Result.Success;

			try
			{
				IPeriodicInspectionBatchConfiguration page = (IPeriodicInspectionBatchConfiguration)obj;
				if (page != null)
				{
					SaveStateValue(m_IsNew, false);
					CompList.Add((IComponent)page,m_BatchConfiguration);
					result =  OpenModalWindow(PageUrl, 800, 418, "Periodic Inspection Batch Configuration");
				}
			}
			catch (Exception exp)
			{
				OpenErrorBox(exp);
			}

			return result;
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue(m_IsNew);
		}

		#endregion

		#region Protected Methods

		public Result UseApplicationsPopup()  
		{
			Result result = Result.Success;

			object[] obj = new object[1];
			obj[0] = true;
			// Stores the source id under a per-instance key; PopupClosed reads and removes it to
			// find the control to fill.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			result = CallChildApplet("Welririx.CDR.Use.UseApplicationsPopupApplet", new Welririx.UI.Web.Events.EventDelegate(PopupClosed), obj);
			return result;
		}


		public Result OnInspectionTypePopup()
		{
			Result result = Result.Success;

			// Sets the application type from the code in ebApplicationType and loads it, which
			// gives the key passed to the inspection type popup as a filter.
			IPeriodicInspectionBatchConfiguration batchConfig = (IPeriodicInspectionBatchConfiguration)CompList.GetByID(m_BatchConfiguration);
			if (batchConfig != null) {
				//Temporarily set UseApplicationTypeKey to determine additional filters.
				batchConfig.ApplicationType.ApplicationType = (string)GetControlValue("ebApplicationType");
				result = batchConfig.ApplicationType.LoadByID();
			}

			VContext.Session[SessionPopupSource] = VContext.SourceID;


			result = CallChildApplet("Welririx.CDR.Use.UseInspectionTypePopupApplet", 
				new Welririx.UI.Web.Events.EventDelegate(InspectionTypePopupClosed),
				true, batchConfig.ApplicationType.ApplicationTypeKey, true);

			return result;
		}


		/// <summary>
		/// For each selected row, a key cell greater than 1 loads that inspection type and copies
		/// its application type code into ebApplicationType. A code cell is written into the
		/// control that launched the popup. Keys of 0 or 1 are skipped, and int.Parse throws on a
		/// non-numeric key.
		/// </summary>
		public Result InspectionTypePopupClosed(params object[] info)
		{
			// Does nothing unless a GridState arrived and a source control was recorded. The entry
			// is removed, so a repeated close event finds nothing to act on.
			if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
			{
				string control = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
				GridState state = info[0] as GridState;
				IPeriodicInspectionBatchConfiguration batchConfig = (IPeriodicInspectionBatchConfiguration)CompList.GetByID(m_BatchConfiguration);
			
				if (state != null && state.SelectedRows.Count > 0) 
				{
					foreach (Welririx.UI.Web.Controls.GridState.GridRow row in state.SelectedRows)
					{
						foreach (Welririx.UI.Web.Controls.GridState.GridCell cell in row.Cells)
						{
							if (cell.Column.ID != null)
							{
								if (cell.Column.Bind.CompareTo("InspectionType.InspectionTypeKey") == 0)
								{
									int nValue = int.Parse(cell.Value.ToString());
									if (nValue > 1 && batchConfig != null)
									{
										Result result = Result.Success;

										batchConfig.InspectionType.InspectionTypeKey = nValue;
										result = batchConfig.InspectionType.LoadByKey();
										if (result.IsSuccess && !result.IsNoDataFound)
										{
											SetControlValue("ebApplicationType", batchConfig.InspectionType.ApplicationType.ApplicationType);  
										}
									}
								}
								else if (cell.Column.Bind.CompareTo("InspectionType.Code") == 0)
								{
									SetControlValue(control, cell.Value.ToString()); 
								}
							}
						}
					}
				}
			}

			return Result.Success;
		}		
		#endregion


		#region Private Methods
		/// <summary>
		/// Returns true only if the application type named in ebApplicationType loads and one of
		/// its inspection types has a code equal (case-sensitive ==) to ebInspectionType. Returns
		/// false if the component can't be created, the type isn't found or no code matches.
		/// </summary>
		private bool IsValidInspectionType()
		{
			Result result = Result.Success;
			bool bIsValid = false;
			string code = (string)GetControlValue("ebInspectionType");
			string UseType = (string)GetControlValue("ebApplicationType");
			IApplicationType AType = (IApplicationType)NewComponent("Welririx.CDR.Use.ApplicationType");
			if  (AType != null)
			{
				AType.ApplicationType =  UseType;
				result = AType.LoadByID();

				if (result.IsSuccess && !result.IsNoDataFound)
				{
					foreach (IInspectionType inspType in AType.InspectionTypes)
					{
						if (inspType.Code == code)
						{
							bIsValid = true;
							break;
						}
					}
				}
			}

			return bIsValid;
		}

		/// <summary>
		/// Returns the result of calling OnValidate on the time scheduling child. If that child
		/// isn't found, the result is Success and the save continues.
		/// </summary>
		private Result SaveTimeSchedule()
		{
			Result result = Result.Success;
			try
			{
				VisualDelegate obj = FindChild("Welririx.Resources.TimeSchedulingApplet");
				if (obj!=null)
					return CallChildApplet(obj,"OnValidate");
			}
			catch (Exception exp)
			{
				OpenErrorBox(exp);
				result = new Result(1, ResultSeverity.Error, "Failed to save the time schedule.", exp);
			}

			return result;
		}

		/// <summary>
		/// Returns 0 when the child or its PrimaryKey is missing, or when reading it throws. A
		/// non-int key fails the cast and is caught.
		/// </summary>
		private int GetTimeScheduleKey()
		{
			int nKey = 0;
			Result result = Result.Success;
			try
			{
				VisualDelegate obj = FindChild("Welririx.Resources.TimeSchedulingApplet");
				if (obj!=null)
				{
					object objKey = GetDelegateProperty(obj,"PrimaryKey");
					if (objKey!=null)
						nKey = (int)objKey;
				}
			}
			catch (Exception exp)
			{
				OpenErrorBox(exp);
			}
			return nKey;
		}
		#endregion

		public Result OnSaveInspectionSchedule()
		{
			Result result = Result.Success;
			// If validation or the inspection type check fails, nothing is saved and Success is
			// returned.
			if (ValidatePageControls()) { 
				if (IsValidInspectionType()) {
					IPeriodicInspectionBatchConfiguration InspSchedule = (IPeriodicInspectionBatchConfiguration)CompList.GetByID(m_BatchConfiguration);
					if (InspSchedule != null)  
					{
						// A key above 1 means an existing configuration to update; a key of 0 or 1
						// falls through to Add.
						if (InspSchedule.BatchConfigurationKey > 1)
						{
							result = SaveTimeSchedule();
							if (result.IsSuccess)
							{
								InspSchedule.TimeSchedule.TimeScheduleKey = GetTimeScheduleKey();
								result = InspSchedule.BeginTransaction();
							}

							// With no transaction begun there is nothing to update or roll back.
							if (!result.IsSuccess)
								return result;
							result = InspSchedule.Update();

							if (result.IsSuccess)
							{
								InspSchedule.CommitTransaction();
								CloseModalView();
							}
							else
							{
								InspSchedule.RollBackTransaction();
							}

						}
						else
						{
							// Each failing step returns its result early. A failed Add is rolled
							// back, and the dialog stays open.
							result = SaveTimeSchedule();
							if (!result.IsSuccess) 
								return result;
							InspSchedule.TimeSchedule.TimeScheduleKey = GetTimeScheduleKey();
							result = InspSchedule.BeginTransaction();
							if (!result.IsSuccess)
								return result;
							result = InspSchedule.Add();
							if (result.IsSuccess)
							{
								InspSchedule.CommitTransaction();
								// The collection receives the configuration only after the commit,
								// and UpdateCollection's result replaces Add's.
								result = UpdateCollection();
								CloseModalView();
							}
							else
							{
								InspSchedule.RollBackTransaction();
							}
						}
					}
				}
			}
			return result;
		}

		private Result UpdateCollection()
		{
			Result result = Result.Success;
			IPeriodicInspectionBatchConfiguration inspSchedule = (IPeriodicInspectionBatchConfiguration)CompList.GetByID(m_BatchConfiguration);
			IPeriodicInspectionBatchConfigurationCollection inspSchedules = (IPeriodicInspectionBatchConfigurationCollection)CompList.GetByID(m_BatchConfigurations);
			if (inspSchedules!=null && inspSchedule!=null)
			{
				result = inspSchedules.Add(inspSchedule);
			}
		
			return result;
		}	

		/// <summary>
		/// Writes the selected key, converted to a string, into the recorded control; with no
		/// selected key nothing is set.
		/// </summary>
		public Result PopupClosed(params object[] info)
		{
			if (info != null && info.Length > 0 && info[0] is GridState  && VContext.Session[SessionPopupSource] != null)
			{
				string control = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
				GridState state = info[0] as GridState;
				if(state.SelectedKey!=null) 
					return SetControlValue(control,Converter.CastToString(state.SelectedKey));
			}
			return Result.Success;
		}

		/// <summary>
		/// Prefixes the key with the context instance id, so each applet instance keeps its own
		/// popup source in a shared session.
		/// </summary>
		protected string SessionPopupSource 
			{ 
				get 
				{ 
					return ((Context)VContext).InstanceId + "_SOURCE"; 
				} 
			}

		protected override string PageUrl
		{
			get
			{
				return PagePath + "/UseInspectionBatchConfigEdit.aspx";
			}
		}
	}
}
