using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Child applet that edits one inspection or review detail type, as UseApplicationDetailApplet does
	/// for an application detail type: the form, its inspection or review type, its page (through the
	/// kind's detail wizard) and condition formula, and the access group created on first save. Its
	/// argument is an ArrayList {detail-type collection, detail type, "Add"|"Update"}. The kind names
	/// the component IDs, views and child applets ("Inspection": InspectionDetailType,
	/// UseInspectionDetailEditor.aspx, UseInspectionDetailWiz, ...).
	/// </summary>
	public abstract class UseCheckTypeDetailApplet : ChildVisualApplet
	{
		private const string m_IsNew = "IsNew";

		/// <summary>"Inspection" or "Review".</summary>
		protected abstract string Kind { get; }

		/// <summary>The access group whose setup a new detail type's access group copies.</summary>
		protected abstract int SourceAccessGroupKey { get; }

		/// <summary>The three access ids the formula popup is opened with.</summary>
		protected abstract int[] FormulaAccessIds { get; }

		/// <summary>Session key for the control that opened a popup.</summary>
		protected string SessionPopupSource { get { return VContext.InstanceId + "_SOURCE"; } }

		private string DetailTypeID { get { return Kind + "DetailType"; } }
		private string DetailTypesID { get { return Kind + "DetailTypes"; } }
		private string EditorPage { get { return "Use" + Kind + "DetailEditor.aspx"; } }
		private string AccessGroupPage { get { return "Use" + Kind + "DetailAccessGroup.aspx"; } }
		private string TypeEditBoxID { get { return Kind + "TypeEditBox"; } }

		/// <summary>The access path of the detail types of the kind under an application type.</summary>
		private string AccessPath(ICheckTypeDetail detail)
		{
			return "CDR/Use/Application Types/" + detail.CheckType.ApplicationType.ApplicationType + "/" + Kind + " Detail/";
		}

		private ICheckTypeDetail Detail { get { return (ICheckTypeDetail)CompList.GetByID(DetailTypeID); } }

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue("CurrentPage");
			ClearStateValue(m_IsNew);
		}

		/// <summary>
		/// Opens the detail type's form.
		/// </summary>
		/// <param name="vals">ArrayList: detail-type collection, detail type, "Add" or "Update"</param>
		public override Result InitView(object vals)
		{
			Result res = Result.Success;
			try
			{
				ArrayList list = (ArrayList)vals;
				if (list.Count == 3)
				{
					CompList.Add((IComponentCollection)list[0], DetailTypesID);
					CompList.Add((IComponent)list[1], DetailTypeID);
					SaveStateValue(m_IsNew, (string)list[2] == "Add");
					SaveStateValue("CurrentPage", EditorPage);
					res = OpenModalWindow(PagePath + "/" + EditorPage, 740, 326, Kind + " Details");
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return res;
		}

		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			// Makes the access-group page's actions run against the modal window.
			if (result.IsSuccess && AccessGroupPage.Equals(GetStateValue("CurrentPage"))) PerformToWindow = true;
			return result;
		}

		public void OnPage()
		{
			CallChildApplet("Welririx.CDR.Use.Use" + Kind + "DetailWiz", new EventDelegate(DetailWizardClosed), Detail);
		}

		/// <summary>
		/// val[0] holds the page's class name ("" when it was removed), val[1] the wizard's action.
		/// </summary>
		public Result DetailWizardClosed(params object[] val)
		{
			if (val != null && val.Length > 1 && Detail != null) Detail.ClassName = (string)val[0];
			return Result.Success;
		}

		public void OnRecordResultCancel()
		{
			// The edited detail type is the Process Manager's list item: it goes back to its stored values.
			if (!(bool)GetStateValue(m_IsNew)) Detail.LoadByKey();
			CompList.Clear();
			if ((bool)GetStateValue(m_IsNew)) CloseModalView();
			else CloseView();
		}

		#region Popups
		/// <summary>
		/// Picks the inspection or review type among those of the application type.
		/// </summary>
		public Result OnCheckTypePopup()
		{
			ApplicationCheckType type = Detail.CheckType;
			int applicationType = type.ApplicationType.ApplicationTypeKey;
			if (applicationType <= 1) applicationType = type.AddOnProcessState.ApplicationType.ApplicationTypeKey;
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			return CallChildApplet("Welririx.CDR.Use.Use" + Kind + "TypePopupApplet", new EventDelegate(CheckTypePopupClosed), true, applicationType);
		}

		public Result CheckTypePopupClosed(params object[] info)
		{
			if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
			{
				string controlID = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
				GridState state = (GridState)info[0];
				if (state.SelectedRows.Count > 0)
				{
					foreach (GridState.GridCell cell in state.SelectedRows[0].Cells)
					{
						if (cell.Column.ID != null && cell.Column.Bind == Kind + "Type.Code") return SetControlValue(controlID, cell.Value);
					}
				}
			}
			return Result.Success;
		}

		public Result OnDetailConditionFormulaPopup()
		{
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			int[] ids = FormulaAccessIds;
			return CallChildApplet("Welririx.CDR.Use.UseFeeSetupCalcIDPopupApplet",
				new EventDelegate(DetailConditionFormulaPopupClosed),
				new object[] { true, "Welririx.CDR.Use.UseApplication", "AddOnCondition", -1, "Formula Popup", ids[0], ids[1], ids[2] });
		}

		/// <summary>
		/// A selected key above 1 becomes the condition formula's key; its display name goes to the box
		/// that opened the popup.
		/// </summary>
		public Result DetailConditionFormulaPopupClosed(params object[] val)
		{
			string controlID = null;
			if (VContext.Session[SessionPopupSource] != null)
			{
				controlID = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
			}
			if (val != null && val.Length > 0 && val[0] is GridState)
			{
				GridState state = (GridState)val[0];
				if (state.SelectedKey != null)
				{
					int key = Int32.Parse(state.SelectedKey.ToString());
					if (key > 1 && Detail != null) Detail.AddOnConditionFormula.HandlerKey = key;
					if (controlID != null) return SetControlValue(controlID, state.SelectedRows[0].Cells["dispName"].Value.ToString());
				}
			}
			return Result.Success;
		}
		#endregion

		#region Save
		/// <summary>
		/// Checks the form and finds the inspection or review type and the condition formula by the
		/// names typed. A new detail type is added once its access group is named; an existing one is
		/// updated, and asked for an access group when it has none yet.
		/// </summary>
		public Result OnSaveDetailType()
		{
			Result result = Result.Success;
			ICheckTypeDetail detail = Detail;
			if (detail == null || !ValidatePageControls()) return result;

			result = detail.FindCheckType();
			if (result.HasFailed) return SetValidationMessage(TypeEditBoxID, result.Description);

			string condFormula = (string)GetControlValue("ebConditionFormula");
			if (condFormula.Length == 0)
			{
				detail.AddOnConditionFormula.Clear();
			}
			else if (detail.AddOnConditionFormula.HandlerKey <= 1 && detail.AddOnConditionFormula.LoadByID().IsNoDataFound)
			{
				return SetValidationMessage("ebConditionFormula", "Invalid condition formula " + condFormula + ".");
			}

			if ((bool)GetStateValue(m_IsNew)) return CloseModalView("GetDetailTypeAccessGroupName", false);

			detail.BeginTransaction();
			result = detail.Update();
			if (!result.IsSuccess)
			{
				detail.RollBackTransaction();
				return result;
			}
			detail.CommitTransaction();
			// An existing detail type without an access group gets one now.
			if (detail.AccessItem.AccessId <= 1) return CloseModalView("GetDetailTypeAccessGroupName", false);
			return CloseModalView();
		}
		#endregion

		#region AccessGroup
		/// <summary>
		/// Asks for the access group's name, the description cut to the access-name column length.
		/// </summary>
		public Result GetDetailTypeAccessGroupName()
		{
			ICheckTypeDetail detail = Detail;
			if (detail == null) return Result.Success;
			int length = detail.AccessItem.AccessNameColumnLength;
			detail.AccessItem.AccessName = detail.Description.Length > length ? detail.Description.Substring(0, length) : detail.Description;
			SaveStateValue("CurrentPage", AccessGroupPage);
			return OpenModalWindow(PagePath + "/" + AccessGroupPage, 470, 211, "Access Group Name");
		}

		/// <summary>
		/// Refuses a name another detail type of the kind of this application type has; else creates the
		/// access group and adds the new detail type (or updates the existing one).
		/// </summary>
		public Result OnSaveDetailAccessGroup()
		{
			Result result = Result.Success;
			ICheckTypeDetail detail = Detail;
			if (detail == null) return result;

			Result res = Result.Success;
			detail.CheckType.ApplicationType.LoadByKey();
			string name = detail.AccessItem.AccessName;
			if (CurrentUser.GetAccessId(AccessPath(detail) + name + "/" + name, ref res) > 0)
			{
				return SetValidationMessage("ebAccessGroupName", "The access group name already exists for another " + Kind.ToLowerInvariant() + " detail type for this application type.");
			}

			result = CreateDetailTypeAccessGroup(detail);
			if (!result.IsSuccess) return result;

			detail.BeginTransaction();
			if ((bool)GetStateValue(m_IsNew))
			{
				result = detail.Add();
				IComponentCollection details = (IComponentCollection)CompList.GetByID(DetailTypesID);
				if (result.IsSuccess && details != null) result = details.Add(detail);
			}
			else result = detail.Update();

			if (!result.IsSuccess)
			{
				detail.RollBackTransaction();
				return result;
			}
			detail.CommitTransaction();
			return CloseModalView();
		}

		/// <summary>
		/// Creates the detail type's access group under the kind's "… Detail" group of its application
		/// type (from the source group's setup) when its name is unused, and points its access item at it.
		/// </summary>
		protected Result CreateDetailTypeAccessGroup(ICheckTypeDetail detail)
		{
			Result result = Result.Success;
			try
			{
				if (detail == null) return result;
				Result res = Result.Success;
				detail.CheckType.ApplicationType.LoadByKey();
				string name = detail.AccessItem.AccessName;
				if (CurrentUser.GetAccessId(AccessPath(detail) + name + "/" + name, ref res) != 0) return result;

				res = Result.Success;
				int parentAccessId = CurrentUser.GetAccessId(AccessPath(detail) + Kind + " Detail", ref res);
				if (!res.IsSuccess || parentAccessId <= 0) return result;

				IAccessItem parentItem = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");
				parentItem.AccessId = parentAccessId;
				parentItem.LoadByKey();
				IAccessGroup group = detail.AccessItem.AccessGroup;
				group.AccessGroupParent.AccessGroupKey = parentItem.AccessGroup.AccessGroupKey;
				result += group.AccessGroupParent.LoadByKey();
				if (!result.IsSuccess || result.IsNoDataFound) return Result.Success;

				int accessId = 0;
				group.AccessGroupName = name;
				group.SourceGroupKey = SourceAccessGroupKey;
				group.Display = true;
				result = group.addAccessGrp(out accessId);
				if (result.IsSuccess)
				{
					IAccessGroupCollection groups = (IAccessGroupCollection)NewComponent("Welririx.Core.AccessControl.AccessGroupCollection");
					int count = 0;
					if (groups != null) result += groups.CopyGroups(SourceAccessGroupKey, group.AccessGroupKey, out count);
					detail.AccessItem.AccessId = accessId;
					detail.AccessItem.LoadByKey();
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
				result += new Result(1, ResultSeverity.Error, e.Message, e);
			}
			return result;
		}
		#endregion
	}
}
