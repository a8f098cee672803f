using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// Popup applet that lists the Application Detail Types and returns the
	/// class name, method name and key of the selected Detail Type to the
	/// parent applet by closing the modal view.
	/// </summary>
	//============================================================
	public class UseApplicationDetailsPopupApplet : Welririx.UI.Web.ChildVisualApplet 
	{
		/// <summary>
		/// Title shown on the modal window opened by both InitView overloads.
		/// </summary>
		private const string POPUPTITLE = "Application Detail Types";
		
		// component types
		private const string m_DETAIL = "ApplicationDetailType";

		// grid id
		private const string DetailTypeGridID = "DetailTypeGrid";
		/// <summary>
		/// Must match the ID of the Select button in the navigation bar, or the enable and disable
		/// commands find no button.
		/// </summary>
		private const string NavigationBarSelectButtonID = "NavBarSelectButton";

	

		public UseApplicationDetailsPopupApplet():base()
		{
		}

		/// <summary>
		/// The detail type listed: its component name, which the query's table and column paths start
		/// with (its key is the name + "Key"). The other detail kinds' popups list their own. The
		/// component registered in SetDefaultValues only carries the application type key.
		/// </summary>
		protected virtual string Detail { get { return m_DETAIL; } }

		/// <summary>The path from the detail type to its application type.</summary>
		protected virtual string ApplicationTypePath { get { return "ApplicationType"; } }

		/// <summary>The database column of the detail type's key, as the access filter reads the rows.</summary>
		protected virtual string DetailKeyColumn { get { return "APUSEAPPLDTLTYPEKEY"; } }

		/// <summary>The detail kind's name in the status-code access path.</summary>
		protected virtual string DetailAccessName { get { return "Application Detail"; } }

		protected virtual string PopupTitle { get { return POPUPTITLE; } }
		protected override string PageUrl
		{
			get
			{
				return base.PagePath + "/UseApplicationDetailsPopup.aspx";
			}
		}

		/// <summary>
		/// A missing state value reads as false, so results are unrestricted unless a caller asked
		/// for restriction.
		/// </summary>
		protected bool RestrictResults
		{
			get
			{
				return (this.GetStateValue("RestrictResults") != null && (bool)this.GetStateValue("RestrictResults"));
			}
			set
			{
				this.SaveStateValue("RestrictResults", value);
			}
		}

		/// <summary>
		/// Should access to row be restricted based on applicant security and Status Code of application.
		/// </summary>
		protected bool StatusCodeAccess
		{
			get
			{
				return (this.GetStateValue("StatusCodeAccess") != null && (bool)this.GetStateValue("StatusCodeAccess"));
			}
			set
			{
				this.SaveStateValue("StatusCodeAccess", value);
			}
		}

		protected bool SelectBtnDisabled
		{
			get
			{
				if(this.GetStateValue("SelectBtnDisabled") == null)
					return false;
				else
					return (bool)this.GetStateValue("SelectBtnDisabled");
			}
			set
			{
				this.SaveStateValue("SelectBtnDisabled", value);
			}
		}

        /// <summary>
        /// Clears every state value this applet saves, including ApplStatusCode, so that a later
        /// opening does not inherit an earlier filter.
        /// </summary>
        protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			this.ClearStateValue("RestrictResults");
			this.ClearStateValue("StatusCodeAccess");
			this.ClearStateValue("ApplStatusCode");
			this.ClearStateValue("SelectBtnDisabled");
		}

		//============================================================
		/// <summary>
		/// SetDefaultValues
		/// Load the CompList.
		/// </summary>
		/// <returns></returns>
		//============================================================
		protected override Result SetDefaultValues()
		{
			// The detail component is registered only after the base defaults succeed; InitView
			// and InitialLoad look it up by m_DETAIL.
			Result myResult = base.SetDefaultValues();

			if(myResult.IsSuccess)
			{
				// All comp types used by this applet should be added here
				CompList.Add("Welririx.CDR.Use.ApplicationDetailType", m_DETAIL);
			}

			return myResult;
		}

		//============================================================
		/// <summary>
		///		This is the real beginning of this applet. Opens the popup page.
		/// </summary>
		/// <returns>Result</returns>
		//============================================================
		public override Result InitView()
		{
			Result myResult = Result.Success;
			try
			{
				myResult = OpenModalWindow(PageUrl, 625, 296, PopupTitle);
			}
			catch(Exception ex)
			{
				this.OpenErrorBox(ex);
			}
			return myResult;
		}

		//============================================================
		/// <summary>
		///		This is the real beginning of this applet. Opens the popup page.
		///		The key is the application type key used to populate 
		///		the initial page.
		/// </summary>
		//============================================================
		public override Result InitView(object key)
		{
			Result myResult = Result.Success;
			try
			{
				IApplicationDetailType m_detail = (IApplicationDetailType)CompList.GetByID(m_DETAIL);
				
				if(m_detail!=null)
				{
					// The key must be a boxed int, or the cast throws and the error box is shown
					// instead of the popup.
					m_detail.ApplicationType.ApplicationTypeKey = (int)key;
				}
				
				myResult = OpenModalWindow(this.PageUrl, 625, 296, PopupTitle);
			}
			catch(Exception ex)
			{
				this.OpenErrorBox(ex);
			}

			return myResult;
		}

		/// <summary>
		/// Setting StatusCodeAccess here means rows are filtered on the given status code as well,
		/// but only when restrictResults is true.
		/// </summary>
		public Result InitView(object key, string statusCode, bool restrictResults)
		{
			this.StatusCodeAccess = true;
			this.SaveStateValue("ApplStatusCode",statusCode );
			return InitView(key, restrictResults);
		}

		public Result InitView(object key, bool restrictResults)
		{
			this.RestrictResults = restrictResults;
			return InitView(key);
		}

		protected override Result InitialLoad()
		{
			Result myResult = Result.Success;

			myResult += base.InitialLoad();

			// initialize our detail type page.
			IApplicationDetailType m_detail = (IApplicationDetailType)CompList.GetByID(m_DETAIL);
			// Without the registered component, no query runs and the grid stays empty.
			if (m_detail!= null)
			{
				myResult += LoadDetailType(m_detail);
			}

			// disable the Select button (enabled after User selects a row)
			if (myResult.IsSuccess)
			{
				// The stored flag and the client button are kept in step, so both are set
				// together.
				SelectBtnDisabled = true;
				myResult += Page.AddCommand(new CmdSetInternalButtonDisabled(NavigationBarSelectButtonID, true));
			}
			return myResult;
		}

		/// <summary>
		/// OnSelect
		/// Returns the class name, method name and key of the selected Detail Type
		/// </summary>
		/// <returns>Result</returns>
		public Result OnSelect()
		{
			object[] returnData = new object[] {	""	//Class Name
											   ,	""	//Method Name
											   ,	1	//Navigation
												};
			
			// Builds the same reply as OnGridSelect. With no selection, it returns empty names and
			// 1.
			GridState CurrentGridState = (GridState) this.GetControlValue(DetailTypeGridID);

			if(CurrentGridState.SelectedRows.Count >0 )
			{
				string packageCls = CurrentGridState.SelectedRows[0].Cells[Detail + ".ClassName"].Value.ToString();
				if (packageCls.Length>0)
				{
					// For example, "A.B.Page" gives "A.B" and "Page". A non-empty class name with
					// no dot makes LastIndexOf return -1, and Substring then throws.
					returnData[0] = packageCls.Substring(0, packageCls.LastIndexOf("."));
					returnData[1] = packageCls.Substring(packageCls.LastIndexOf(".") + 1);
				}

				// SelectedKey replaces the placeholder 1 only when a row is selected.
				returnData[2] = CurrentGridState.SelectedKey;

			}
			
			return CloseModalView(returnData);
		}

		/// <summary>
		/// OnGridSelect
		/// 
		/// Gets called when the user double clicks a row on the grid.  Gets the 
		/// selected row then closes the modal view with its class name,
		/// method name and key.
		/// </summary>
		/// <returns>Result</returns>
		public Result OnGridSelect()
		{
			object[] returnData = new object[] {""		//Class Name
				,	""		//Method Name
				,	1		//Navigation
			};

			GridState CurrentGridState = (GridState) this.GetControlValue(DetailTypeGridID);

			if(CurrentGridState.SelectedRows.Count >0 )
			{
				string packageCls = CurrentGridState.SelectedRows[0].Cells[Detail + ".ClassName"].Value.ToString();
				if (packageCls.Length>0)
				{
					returnData[0] = packageCls.Substring(0, packageCls.LastIndexOf("."));
					returnData[1] = packageCls.Substring(packageCls.LastIndexOf(".") + 1);
					
				}

				returnData[2] = CurrentGridState.SelectedKey;

			}
			
			return CloseModalView(returnData);
		}

		/// <summary>
		/// LoadDetailType
		/// 
		/// This loads the detail type grid.
		/// </summary>
		/// <returns>Result</returns>
		private Result LoadDetailType(IApplicationDetailType dtlType)
		{
			Result dtlResult = Result.Success;

			SqlBuilder sb = new SqlBuilder(dtlType.UserInfo.UsersDefaultProvider);
			sb.InitializeQuery();
			DBOperativeCollection dtlWhereClause = new DBOperativeCollection();

			// Restrict to the given application type
			if(dtlType.ApplicationType.ApplicationTypeKey > 1)
			{
				dtlWhereClause.Add(new IDOperativeByCommonID(
					"CDR.Use",
					Detail + "." + ApplicationTypePath,
					ComparisonOperator.Equal,
					dtlType.ApplicationType.ApplicationTypeKey)
					);
			}
			// Any detail type that has a class name
			else
			{
				dtlWhereClause.Add(new IDOperativeByCommonID(
					"CDR.Use",
					Detail + ".ClassName",
					ComparisonOperator.IsNotNull,
					"null")
					);
			}

			// Effective Date IS NULL OR already reached
			DBOperativeCollection dtlWhereClauseEx = new DBOperativeCollection();
			// Rows with no effective date count as already in effect. The date comparison uses
			// GetDateNow.
			dtlWhereClauseEx.Add(new IDOperativeByCommonID(
				"CDR.Use",
				Detail + ".EffectiveDate",
				ComparisonOperator.IsNull,
				"null"));

			dtlWhereClauseEx.Add(new IDOperativeByCommonID(
				"CDR.Use",
				Detail + ".EffectiveDate",
				ComparisonOperator.LessThanOrEqual,
				ServerApplication.GetDateNow()),
				Concatinator.Or);

			// The nested group is joined with AND, so the OR stays inside its brackets rather than
			// widening the whole filter.
			dtlWhereClause.Add(
				new IDOpNestCollection(dtlWhereClauseEx, 
				Concatinator.And, 
				Concatinator.None)
				);

			// Not Expired OR Expiry IS NULL
			DBOperativeCollection dtlWhereClauseExp = new DBOperativeCollection();
			dtlWhereClauseExp.Add(new IDOperativeByCommonID(
				"CDR.Use",
				Detail + ".ExpireDate",
				ComparisonOperator.IsNull,
				"null"));

			// The expiry check uses GetDateToday and is strict, so a type that expires today is
			// already excluded.
			dtlWhereClauseExp.Add(new IDOperativeByCommonID(
				"CDR.Use",
				Detail + ".ExpireDate",
				ComparisonOperator.GreaterThan,
				ServerApplication.GetDateToday()),
				Concatinator.Or);

			dtlWhereClause.Add(
				new IDOpNestCollection(dtlWhereClauseExp, 
				Concatinator.And, 
				Concatinator.None)
				);

			// If there are any where clause items
			// then add it to this query
			if(dtlWhereClause.Count > 0)
			{
				sb.SetAllWhereOperatives(dtlWhereClause);
			}


			// ADD the tables
			sb.AddTableToQuery("CDR.Use", Detail);
            sb.AddTableToQuery("CDR.Use", Detail + "." + ApplicationTypePath);
            sb.AddTableToQuery("CDR.Use", Detail + ".AddOnConditionFormula");
			sb.AddTableToQuery("CDR.Use", Detail + ".AddOnProcessState");

			// Add the columns to be selected
            sb.AddSelectColumn("CDR.Use", Detail + "." + Detail + "Key");
			sb.AddSelectColumn("CDR.Use", Detail + ".Description");
			sb.AddSelectColumn("CDR.Use", Detail + ".AddOnConditionFormula.HandlerDisplayName");
			sb.AddSelectColumn("CDR.Use", Detail + ".AddOnProcessState.Code");
			sb.AddSelectColumn("CDR.Use", Detail + ".IsShownInStartApplication");
			sb.AddSelectColumn("CDR.Use", Detail + ".DisplayOrder");
            sb.AddSelectColumn("CDR.Use", Detail + ".PagePath");
			sb.AddSelectColumn("CDR.Use", Detail + ".ClassName");
			sb.AddSelectColumn("CDR.Use", Detail + ".AccessItem");

			// Add any order bys
			sb.AddOrderBy("CDR.Use", Detail + ".Description");


			// Execute the query.
			DataSetPager rsPager;
			dtlResult = sb.ExecuteSql(out rsPager);

            // Filter Detail Type for user access.
			if (dtlResult.IsSuccess && RestrictResults)
			{
				ArrayList DetailTypeKeys = new ArrayList();
				DataTablePager dtp = rsPager.Tables[0];
				foreach (DataRow dr in dtp.Rows)
				{
					// Raw column names are used here, so the DataRow names must match the columns
					// that the select list maps to.
					int detailTypeKey = Converter.CastToInt(dr[DetailKeyColumn]);
					
					// Access IDs 0 and 1 are the "everywhere" settings. Rows open to everyone (0) are
					// shown; rows closed to everyone (1) are hidden whenever results are restricted.
					int accessId = CurrentUser.GetProvider().GetInt(dr["ACCESSID"]);
					// Check if Detail Type requires user access.
					// 0 = "Include Access Everywhere" or 1 = "Exclude Access Everywhere"
					if (accessId != 0 && accessId != 1)
					{
						// Get User Security for Detail Type Page
						IList<string> accessPath = null;
						Result accessResult = CurrentUser.GetAccessPath(accessId, ref accessPath);
						if (accessResult.IsSuccess)
						{
							// Only the "Add" access of the Detail Type Page is checked.
							int pathCount = accessPath.Count - 1;
							accessPath.RemoveAt(pathCount);
							accessPath.Add("Add");

							bool decision = true;
							if (this.StatusCodeAccess)
							{
								// When status filtering was asked for but no status code is
								// stored, every access-controlled row is denied.
								if (this.GetStateValue("ApplStatusCode") != null)
								{
									string ApplStatusCode = this.GetStateValue("ApplStatusCode").ToString();

									decision = CurrentUser.HasAccess(accessPath) && CurrentUser.HasAccess(new string[] { "CDR", "Use", "Status Codes", DetailAccessName, "Add", "Status", ApplStatusCode });
								}
								else
								{
									decision = false;
								}
							}
							else
							{
								decision = CurrentUser.HasAccess(accessPath);
							}

							if (!decision)
							{
								DetailTypeKeys.Add(detailTypeKey);
							}
						}
						else
						{
							// A row whose access path cannot be resolved is hidden.
							DetailTypeKeys.Add(detailTypeKey);
						}
					}
					else if (accessId == 1)
					{
						DetailTypeKeys.Add(detailTypeKey);
					}
				}
				// Instead of removing rows in memory, the query is run again with a NOT IN list of
				// rejected keys. The rejected keys are therefore never sent to the grid.
				if (dtlResult.IsSuccess && DetailTypeKeys.Count > 0)
				{
					dtlWhereClause.Add(new IDOperativeByCommonID(
						"CDR.Use",
						Detail + "." + Detail + "Key",
						ComparisonOperator.NotInList,
						DetailTypeKeys)
						);
					sb.SetAllWhereOperatives(dtlWhereClause);
					dtlResult = sb.ExecuteSql(out rsPager);
				}
			}
			
			if(dtlResult.IsSuccess)
			{
				GridState dtlGridState = (GridState) this.GetControlValue(UseApplicationDetailsPopupApplet.DetailTypeGridID);
				if ( rsPager.Tables.Count>0 )
				{
					DataTablePager dtp = rsPager.Tables[0];			
					// The grid state is preferred. The control is used only when no state has been
					// posted yet.
					if (dtlGridState != null)
						dtlGridState.AddData(dtp);
					else
					{
						Welririx.UI.Web.Controls.Grid dtlGrid = (Grid)this.FindControl(UseApplicationDetailsPopupApplet.DetailTypeGridID);
						if (dtlGrid != null)
							dtlGrid.AddData(dtp);
					}
				}			
			}
			return dtlResult;
		}


		


		public Result OnRowSelected()
		{
			Result myResult = Result.Success;
			bool selBtnDisabled = false;

			// check selected and determine is Select button should be disabled
			GridState grdState = (GridState)GetControlValueContaining(UseApplicationDetailsPopupApplet.DetailTypeGridID);
			if (grdState != null)
			{
				selBtnDisabled = (grdState.SelectedRows.Count > 0) ? false : true;				
			}
			SelectBtnDisabled = selBtnDisabled;
			myResult += Page.AddCommand(new CmdSetInternalButtonDisabled(NavigationBarSelectButtonID, selBtnDisabled));

			return myResult;
		}
	}// end of the class
}// end of the namespace
