/*
 * Drives the Use process manager pages: it keeps per-instance values in applet state, puts blank
 * business components into the component list on first setup, and runs page-specific setup on
 * initial load. SetDefaultValues seeds state counters and adds each component to CompList only
 * when its ID is not already there. RetrieveStateSettings and SaveStateSettings carry the
 * status-check hashtable between requests, and CleanUpStateSettings clears the keys and the
 * session popup entry. InitView stores the current page name. InitialLoad reads that name back and
 * dispatches to helpers. The helpers hide or disable the process state box for milestones, set
 * navigation access IDs in Update mode and show billing-only fee controls.
 */
namespace Welririx.CDR.Use
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Collections;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using CheckBox = Welririx.UI.Web.Controls.CheckBox;
	using CDR = Welririx.CDR;
	using CDRCommonApplet;

	public partial class UseProcessManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
	{
		/// <summary>
		/// The session key is the applet instance ID plus "_SOURCE", so two open instances never
		/// share it; an instance "A1" uses "A1_SOURCE". CleanUpStateSettings removes this entry
		/// from the session.
		/// </summary>
		protected string SessionPopupSource { get { return VContext.InstanceId + "_SOURCE"; } }

		const string RespAccountHolderDDBCtrlId = "ddbRespAccountHolder";
		
		const string INVALIDSTATUSCODE = "Invalid Status Code";
		const string STATUSCODEEXISTS = "The Status Code has already been defined for this Application Type";

		#region Periodic Setup Access Control
		/// <summary>
		/// Summary: Access IDs for PeriodicSetups
		/// </summary>
		private const int nAccIDPeriodicSchedView = 7187;
		private const int nAccIDPeriodicSchedAdd = 7184;
		private const int nAccIDPeriodicSchedUpd = 7185;
		private const int nAccIDPeriodicSchedDel = 7186;

		#endregion //Periodic Setup Access Control

		#region ReInspection Fee Formula Access Control
		/// <summary>
		/// Summary: Access IDs for ReInspection Fee Formulas
		/// </summary>
		private const int nAccIDReInspFeeFormulaAdd = 7180;
		private const int nAccIDReInspFeeFormulaUpd = 7181;
		private const int nAccIDReInspFeeFormulaDel = 7182;
		#endregion //ReInspection Fee Formula Access Control

		#region Permits Constants
		/// <summary>
		/// Constants used for processing the Permits Tree in the Process Manager. 
		/// The constants stand for the Tree Node ID, the Page name, 
		/// the IApplicationProcessState.AppTypeProcessKey constant value, and the 
		/// Root node ID respectively.
		/// </summary>
		const string m_PERMITSSYSTEM_ID = "treeNodePermitsSystem";
		const string m_ROOT_DB_STR = "";

		const string m_InitialDeposit = "Initial Deposit";
		const string m_AdditionalDeposit = "Additional Deposit";
		const string m_AtCost = "At Cost";
		const string m_Regular = "Standard";

		const string m_INITIALDEPOSITPREFIX = "INITIALDEPOSIT_";
		const string m_ADDITIONALDEPOSITPREFIX = "ADDITIONALDEPOSIT_";
		const string m_ATCOSTPREFIX = "ATCOST_";
		const string m_REGULARPREFIX = "REGULAR_";

		const string m_FEESCHEDULES_ID = "treeNodeFeeSchedules";
		const string m_FeeGroup = "FeeGroup";
		const string m_FeeType = "FeeType";
		const string m_FeeTypeLib = "FeeTypeLib";
		const string m_FeeTypeKey = "FeeTypeKey";

		/// <summary>
		/// Several of these strings are CompList IDs. SetDefaultValues looks each one up and
		/// registers a new component under it only when nothing is stored yet.
		/// </summary>
		const string m_AppTypeCompId = "ApplType";
		const string m_BillTypeCompId = "BillType";
		const string m_CatTypeCompId = "ApplicationTypeCategory";
		const string m_InspTypeCollCompId = "InspectionType";
		const string m_ConditionTypeCollCompId = "ConditionType";
		const string m_ConstriantsCollCompId = "Constraints";
		const string m_ReviewTypeCollCompId = "ReviewType";
		const string m_InspTypeCVGroupCollId = "InspectionTypeCodeViolationGroup";
		const string m_InspTypeCVGroupId = "InspectionTypeCodeViolationGroupId";
		const string m_ReviewTypeCVGroupCollId = "ReviewTypeCodeViolationGroup";
		const string m_ReviewTypeCVGroupId = "ReviewTypeCodeViolationGroupId";

		const int m_RootKey = 1;
		const string m_PenaltyAssessmentCode_POPUPApplet = "Welririx.Billing.ManagePenaltyCodePopupApplet";
		/// <summary>
		/// InitialLoadFeeSetup finds the penalty code edit box by this control ID and makes it
		/// visible when the billing license is held.
		/// </summary>
		const string m_CODEControl = "ebPenaltyAssessmentCode";

		//Access hierarchy.
		const int m_ApplTypeSourceAccessGroupKey = 3177;
		const int m_ApplTypeParentAccessGroupKey = 3174;
		const int m_InspTypeSourceAccessGroupKey = 3179;
		const int m_ReviewTypeSourceAccessGroupKey = 3181;
		const int m_FeeTypeSourceAccessGroupKey = 12357;
		const int m_InspectionDetailTypeSourceAccessGroupKey = 3178;
		const int m_ReviewDetailTypeSourceAccessGroupKey = 3180;
		const int m_ApplicationDetailTypeSourceAccessGroupKey = 3176;
		#endregion


		#region Application Special Nodes Navigation Constants
		/// <summary>
		/// Constants used for processing the Application Types in the Process Manager. 
		/// The constants stand for the Tree Node ID, the Page name, 
		/// the IApplicationProcessState.AppTypeProcessKey constant value, and the 
		/// Root node ID respectively.
		/// </summary>
		const string m_APPLICATIONTYPES_ID = "treeNodeApplicationTypes";
		/// <summary>
		/// Two separate ApplicationProcessState components are created from ProcessStateMoniker,
		/// one under this ID and one under m_ApProcessState, so both are present after
		/// SetDefaultValues.
		/// </summary>
		const string m_UseProcessState = "ApplicationProcessState";
		const string m_PROCESSMANAGER_TREE_ID = "trProcessManagerTree";
		const string m_ROOT_ID = "Root";
		const string m_ProcessState_ID = "treeNodeProcessStates";
		const string m_UseProcessStateStatusCheck = "ProcessStateStatusCheck";
		const string m_ApProcessStateColl = "ApplicationTypeProcessStates";  //string
		const string m_ApProcessState = "ApplicationTypeProcessState";
		/// <summary>
		/// m_AllChecks is the state key that holds m_AllChecksHashTable between requests.
		/// m_CheckKey is reset to 1 by SetDefaultValues and cleared by CleanUpStateSettings.
		/// </summary>
		const string m_AllChecks = "AllChecks";
		const string m_CheckKey = "StatusCheckKey";

		//Contractor license
		const string m_CONTRACTORLIC_ID = "treeNodeContractorLicenses";
		const string m_LicGroup = "LicenseGroup";
		const string m_LicGroupColl = "LicenseGroups";	//string

		//Detail types
		const string m_APPLICATIONDETAILTYPECOLLECTION_ID = "ApplicationDetailTypes";	//string
		const string m_APPLICATIONDETAILTYPE_ID = "ApplicationDetailType";
		const string m_REVIEWDETAILTYPECOLLECTION_ID = "ReviewDetailTypes"; //string
		const string m_REVIEWDETAILTYPE_ID = "ReviewDetailType";
		const string m_INSPECTIONDETAILTYPE_ID = "InspectionDetailType";
		const string m_INSPECTIONDETAILTYPECOLLECTION_ID = "InspectionDetailTypes";	//string

		const string m_InspectionScheduleSetupCollCompId = "InspectionSchedules";
		const string m_InspectionScheduleSetupCompId = "InspectionSchedule";


		/// <summary>
		/// ServerApplication.NewComponent takes these monikers to build components.
		/// SetDefaultValues uses ApplicationTypeMoniker and ProcessStateMoniker.
		/// </summary>
		const string ApplDetailTypeCollectionMoniker = "Welririx.CDR.Use.ApplicationDetailTypeCollection";
		const string ApplDetailTypeMoniker = "Welririx.CDR.Use.ApplicationDetailType";
		const string ApplicationTypeMoniker = "Welririx.CDR.Use.ApplicationType";
		const string ProcessStateMoniker = "Welririx.CDR.Use.ApplicationProcessState";
		const string ReviewDetailTypeCollectionMoniker = "Welririx.CDR.Use.ReviewDetailTypeCollection";
		const string ReviewDetailTypeMoniker = "Welririx.CDR.Use.ReviewDetailType";
		const string InspectionDetailTypeMoniker = "Welririx.CDR.Use.InspectionDetailType";
		const string InspectionDetailTypeCollectionMoniker = "Welririx.CDR.Use.InspectionDetailTypeCollection";
		const string ApplicationDetailAppletMoniker = "Welririx.CDR.Use.UseApplicationDetailApplet";
		const string ReviewDetailAppletMoniker = "Welririx.CDR.Use.UseReviewDetailApplet";
		const string InspectionDetailAppletMoniker = "Welririx.CDR.Use.UseInspectionDetailApplet";
		const string ApplicationDetailsATPage = "/UseApplicationDetailsAddOn.ascx";
		const string ApplicationDetailsPSPage = "/UseApplicationDetails.ascx";
		const string ReviewDetailsATPage = "/UseReviewDetailsAddOn.ascx";
		const string ReviewDetailsPSPage = "/UseReviewDetails.ascx";
		const string InspectionDetailsATPage = "/UseInspectionDetailsAddOn.ascx";
		const string InspectionDetailsPSPage = "/UseInspectionDetailTypes.ascx";

		const string m_DetailsGroupNodePrefix = "DETAILSGROUP_";
		const string m_ApplicationDetailsNodePrefix = "APPLICATIONDETAILS_";
		const string m_ReviewDetailsNodePrefix = "REVIEWDETAILS_";
		const string m_InspectionDetailsNodePrefix = "INSPECTIONDETAILS_";
		const string m_ApplicationTypeNodeSuffix = "@APPLICATIONTYPE";      
		const string m_ProcessStateNodeSuffix = "@PROCESSSTATE";

		const string m_ApplicationDetailsNodeDisplayText = "Application";
		const string m_DetailsGroupNodeDisplayText = "Details";
		const string m_ReviewDetailsNodeDisplayText = "Review";
		const string m_InspectionDetailsNodeDisplayText = "Inspection";

		const string CreateApplicationTypeDisplayText = "Create Application Type";
		const string CreateCategoryDisplayText = "Create Category";
		const string CreateFeeGroupDisplayText = "Create Fee Group";
		const string CreateFeeTypeDisplayText = "Create Fee Type";
		const string EditApplicationTypeDisplayText = "Open Application Type";
		const string CloneApplicationTypeDisplayText = "Create Application Type based on ";
		const string ChangeCategoryDisplayText = "Change Application Type Category";
		const string EditFeeTypeDisplayText = "Open Fee Type";
		const string EditProcessStateDisplayText = "Open Milestone";
		const string DeleteApplicationTypeDisplayText = "Delete Application Type";
		const string DeleteFeeTypeDisplayText = "Delete Fee Type";
		const string DeleteCategoryDisplayText = "Delete Category";
		const string DeleteFeeGroupDisplayText = "Delete Fee Group";
		const string DeleteProcessStateDisplayText = "Delete Milestone";
		const string OpenFeeGroupDisplayText = "Open Fee Group";
		const string RenameFeeGroupDisplayText = "Rename Fee Group";
		const string UpdateCategoryDisplayText = "Rename Category";
		/// <summary>
		/// Handler names are stored as plain text, so the compiler does not check them against any
		/// method. The open and rename fee group entries both name OnUpdateFeeGroup.
		/// </summary>
		const string CreateApplicationTypeHandler = "OnCreateApplicationType";
		const string CreateCategoryHandler = "OnAddCategory";
		const string CreateFeeGroupHandler = "OnAddFeeGroup";
		const string CreateFeeTypeHandler = "OnAddFeeType";
		const string EditApplicationTypeHandler = "OnOpenApplicationType";
		const string CloneApplicationTypeHandler = "OnCloneApplicationType";
		const string ChangeApplicationTypeCategoryHandler = "OnChangeApplicationTypeCategory";
		const string EditFeeTypeHandler = "OnUpdateFeeType";
		const string EditProcessStateHandler = "OnEditProcessState";
		const string DeleteProcessStateHandler = "OnDeleteProcessState";
		const string DeleteApplicationTypeHandler = "OnDeleteApplicationType";
		const string DeleteFeeTypeHandler = "OnDeleteFeeType";
		const string DeleteFeeGroupHandler = "OnDeleteFeeGroup";
		const string DeleteCategoryHandler = "OnDeleteCategory";
		const string OpenFeeGroupHandler = "OnUpdateFeeGroup";
		const string RenameFeeGroupHandler = "OnUpdateFeeGroup";
		const string UpdateCategoryHandler = "OnUpdateCategory";

		private const int CreateApplicationTypeAccessID = 6799;
		private const int CreateCategoryAccessID = 6807;
		private const int CreateFeeGroupAccessID = 6851;
		private const int CreateFeeTypeAccessID = 6847;
		private const int EditApplicationTypeAccessID = 6802;
		private const int EditFeeTypeAccessID = 6850;
		private const int EditProcessStateAccessID = 6898;
		private const int DeleteApplicationTypeAccessID = 6801;
		private const int DeleteFeeTypeAccessID = 6849;
		private const int DeleteCategoryAccessID = 6809;
		private const int DeleteFeeGroupAccessID = 6853;
		private const int DeleteProcessStateAccessID = 6897;
		private const int OpenFeeGroupAccessID = 6854;
		private const int RenameFeeGroupAccessID = 6852;
		private const int UpdateCategoryAccessID = 6808;
		private const int ViewProcSt_StatCheckAccessID = 6904;
		private const int ViewDtls_ApplicationAccessID = 6815;
		private const int ViewDtls_ReviewAccessID = 6824;
		private const int ViewDtls_InspectionAccessID = 6833;
		private const int ViewProfLicenseAccessID = 6932;
		private const int ViewConditionAccessID = 6841;
		private const int ViewReviewAccessID = 6886;
		private const int ViewInspectionAccessID = 6870;
		private const int ViewCodeViolGrps_InspAccessID = 6918;
		private const int ViewCodeViolGrps_RevsAccessID = 6923;
		#endregion

		/// <summary>
		/// Returns false when no value is stored, including after CleanUpStateSettings clears the
		/// key. A stored value must be a bool, because the direct cast throws on any other type.
		/// </summary>
		protected bool IsMileStone
		{ 
			get 
			{ 
				return this.GetStateValue("IsMileStone")!= null && (bool)this.GetStateValue("IsMileStone"); 
			} 
			set 
			{ 
				this.SaveStateValue("IsMileStone", value); 
			} 
		}

		/// <summary>
		/// Appends the tree page to the base page path. InitView passes this URL to SetViewPage.
		/// </summary>
		protected override string PageUrl { get { return base.PagePath + "/UseProcessManagerTree.aspx";  } }

		/// <summary>
		/// Reading this property changes state. The first read stores and returns 1, the next
		/// returns 2, and so on. Setting it to 5 makes the next read return 6. CleanUpStateSettings
		/// clears the key, so the sequence starts again at 1.
		/// </summary>
		private int NextProcessStateStatusCheckKey
		{

			get
			{
				int nReturn;
				// The nullable read tells "never stored" apart from a stored value. Only after
				// that check is the value read back as a plain int.
				if (GetStateValue<int?>("NextProcessStateStatusCheckKey") != null)
				{
					nReturn = GetStateValue<int>("NextProcessStateStatusCheckKey") + 1;
					SaveStateValue("NextProcessStateStatusCheckKey", nReturn);
					return nReturn;
				}
				else
				{
					SaveStateValue("NextProcessStateStatusCheckKey", 1);
					return 1;
				}
			}

			set
			{
				SaveStateValue("NextProcessStateStatusCheckKey", value);
			}
		}
		/// <summary>
		/// SetDefaultValues creates this table empty. RetrieveStateSettings reloads it from state,
		/// where it is null if nothing was saved, and SaveStateSettings writes it back on each
		/// save.
		/// </summary>
		private Hashtable m_AllChecksHashTable;

		/// <summary>
		/// Seeds state values first, then runs the base defaults, then fills CompList. Every
		/// component block follows the same rule: create only if the ID is missing, and add only if
		/// creation returned non-null.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;

			// This is done to circumvent the validation for the presence of 
            // the 'ctlPage_nbPagenavipage_btnCancel' control in the page.
            // Simply setting this to none effectively bypasses the check for this control completely.
            base.PageValidationMode = PageValidationMode.None;

			try
			{
				m_AllChecksHashTable = new Hashtable();	//Need to purge this also for each go.
				// Resets the status-check key to 1 on every default setup, before the base call
				// runs.
				SaveStateValue(m_CheckKey, 1);

				//added for the clone app type
				SaveStateValue(Welririx.CDR.Use.UseProcessManagerApplet.m_FeeTypeKey, 1);

				// Components are added only if the base defaults succeed. On failure the base
				// result is returned and CompList is left as it was.
				result = base.SetDefaultValues();
				
				if (result.IsSuccess)
				{
					// The null check keeps an existing component from being replaced when defaults
					// run again.
					if (CompList.GetByID(m_UseProcessState) == null)
					{
						// A direct cast throws if the created object is not the expected
						// interface. The catch below then shows an error box, and any components
						// added before that point stay in CompList. The as casts used for the
						// application and bill types instead give null and skip the add.
						IApplicationProcessState newProcState = (IApplicationProcessState)ServerApplication.NewComponent(ProcessStateMoniker, null, CurrentUser);
						if (newProcState != null)
						{
							CompList.Add(newProcState, m_UseProcessState);
						}
					}
					if (CompList.GetByID(m_UseProcessStateStatusCheck) == null)
					{
						IProcessStateStatusCheck newStatusCheck = (IProcessStateStatusCheck)ServerApplication.NewComponent("Welririx.CDR.Use.ProcessStateStatusCheck", null, CurrentUser);
						if (newStatusCheck != null)
						{
							CompList.Add(newStatusCheck, m_UseProcessStateStatusCheck);
						}
					}
					if (CompList.GetByID(m_ApProcessState) == null)
					{
						IApplicationProcessState newProcState = (IApplicationProcessState)ServerApplication.NewComponent(ProcessStateMoniker, null, CurrentUser);
						if (newProcState != null)
						{
							CompList.Add(newProcState, m_ApProcessState);
						}
					}
					if (CompList.GetByID(m_AppTypeCompId) == null)
					{
						IApplicationType newAT = ServerApplication.NewComponent(ApplicationTypeMoniker, null, CurrentUser) as IApplicationType;
						if (newAT != null)
						{
							CompList.Add(newAT, m_AppTypeCompId);
						}
					}
					// The license is checked first, so the bill type component is never looked up
					// or created without the "CDR Billing" license.
					if (CurrentUser.HasPurchasedServerLicense("CDR Billing") && CompList.GetByID(m_BillTypeCompId) == null)
					{
						Welririx.Billing.IBillType newAT = ServerApplication.NewComponent("Welririx.Billing.BillType", null, CurrentUser) as Welririx.Billing.IBillType;
						if (newAT != null)
						{
							CompList.Add(newAT, m_BillTypeCompId);
						}
					}
					if (CompList.GetByID(m_CatTypeCompId) == null)
					{
						IApplicationTypeCategory newAT = (IApplicationTypeCategory)ServerApplication.NewComponent("Welririx.CDR.Use.ApplicationTypeCategory", null, CurrentUser);
						if (newAT != null)
						{
							CompList.Add(newAT, m_CatTypeCompId);
						}
					}
					if (CompList.GetByID(m_InspTypeCollCompId) == null)
					{
						IInspectionTypeCollection newAT = (IInspectionTypeCollection)ServerApplication.NewComponent("Welririx.CDR.Use.InspectionTypeCollection", null, CurrentUser);
						if (newAT != null)
						{
							CompList.Add(newAT, m_InspTypeCollCompId);
						}
					}
					if (CompList.GetByID(m_ConditionTypeCollCompId) == null)
					{
						IConditionTypeCollection newCond = (IConditionTypeCollection)ServerApplication.NewComponent("Welririx.CDR.Use.ConditionTypeCollection", null, CurrentUser);
						if (newCond != null)
						{
							CompList.Add(newCond, m_ConditionTypeCollCompId);
						}
					}
					if (CompList.GetByID(m_ReviewTypeCollCompId) == null)
					{
						IReviewTypeCollection newReviewType = (IReviewTypeCollection)ServerApplication.NewComponent("Welririx.CDR.Use.ReviewTypeCollection", null, CurrentUser);
						if (newReviewType != null)
						{
							CompList.Add(newReviewType, m_ReviewTypeCollCompId);
						}
					}
					if (CompList.GetByID(m_InspTypeCVGroupCollId) == null)
					{
						IInspectionTypeCodeViolationGroupCollection newCVG = (IInspectionTypeCodeViolationGroupCollection)ServerApplication.NewComponent("Welririx.CDR.Use.InspectionTypeCodeViolationGroupCollection", null, CurrentUser);
						if (newCVG != null)
						{
							CompList.Add(newCVG, m_InspTypeCVGroupCollId);
						}
					}
					// The review side registers one group component under the group ID, while the
					// inspection side above registers a collection under a collection ID.
					if (CompList.GetByID(m_ReviewTypeCVGroupId) == null)
					{
						IReviewTypeCodeViolationGroup newCVG = (IReviewTypeCodeViolationGroup)ServerApplication.NewComponent("Welririx.CDR.Use.ReviewTypeCodeViolationGroup", null, CurrentUser);
						if (newCVG != null)
						{
							CompList.Add(newCVG, m_ReviewTypeCVGroupId);
						}
					}
					// The Use fee type has its library product family set to Use before it is
					// stored.
					if (CompList.GetByID(m_FeeType) == null)
					{
						IFeeType newFeeType = (IFeeType)ServerApplication.NewComponent("Welririx.CDR.Use.FeeType", null, CurrentUser);
						if (newFeeType != null)
						{
							newFeeType.FeeLibraryType.CDRProductFamily = Welririx.CDR.CDRProductFamily.Use;
							CompList.Add(newFeeType, m_FeeType);
						}
					}
					if (CompList.GetByID(m_FeeTypeLib) == null)
					{
						// The library fee type is created with AutoLoad off and its product family
						// set to Use.
						Welririx.CDR.IFeeType newFeeType = (Welririx.CDR.IFeeType)ServerApplication.NewComponent("Welririx.CDR.FeeType", null, CurrentUser);
						if (newFeeType != null)
						{
							newFeeType.AutoLoad = false;
							newFeeType.CDRProductFamily = Welririx.CDR.CDRProductFamily.Use;
							CompList.Add(newFeeType, m_FeeTypeLib);
						}
					}
					if (CompList.GetByID(m_FeeGroup) == null)
					{
						IFeeGroup newFeeGroup = (IFeeGroup)ServerApplication.NewComponent("Welririx.CDR.Use.FeeGroup", null, CurrentUser);
						if (newFeeGroup != null)
						{
							CompList.Add(newFeeGroup, m_FeeGroup);
						}
					}
					if (CompList.GetByID(m_LicGroup) == null)
					{
						ILicenseGroup newLicGroup = (ILicenseGroup)ServerApplication.NewComponent("Welririx.CDR.Use.LicenseGroup", null, CurrentUser);
						if (newLicGroup != null)
						{
							CompList.Add(newLicGroup, m_LicGroup);
						}
					}
				}
			}
			catch (Exception e)
			{
				// The exception is shown to the user and not rethrown. The method returns whatever
				// result was last assigned, which is the base result if the failure came after it.
				OpenErrorBox(e);
			}
			return result;
		}

		/// <summary>
		/// Base cleanup runs first, then each applet key is cleared. Clearing "IsMileStone" makes
		/// IsMileStone read false, and clearing the counter key restarts
		/// NextProcessStateStatusCheckKey at 1.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			this.ClearStateValue("CurrentPage");
			this.ClearStateValue("CurrentMode");
			this.ClearStateValue("CurrentStatusCheckMode");
			this.ClearStateValue("CheckTypeID");
			this.ClearStateValue(m_AllChecks);
			this.ClearStateValue(m_CheckKey);
			this.ClearStateValue(m_FeeGroup);
			this.ClearStateValue("PROCESSSTATE");
			this.ClearStateValue("AppTypeKey");
			this.ClearStateValue(m_FeeType);
			this.ClearStateValue("IsMileStone");
			this.ClearStateValue("Key");
			this.ClearStateValue("Action");
			this.ClearStateValue("CategoryKey");
			this.ClearStateValue("DtlTypeNode");
			this.ClearStateValue("FeeTypeNode");

			this.ClearStateValue(UseProcessManagerApplet.m_FeeTypeKey); //clean up added state
			this.ClearStateValue("NextProcessStateStatusCheckKey"); //clean up added state

			// Removes the per-instance popup source entry that SessionPopupSource names.
			VContext.Session.Remove(SessionPopupSource);
		}

		protected override Result RetrieveStateSettings()
		{
			Result result = base.RetrieveStateSettings();
			// A direct cast from state gives null when nothing was saved, so later users of the
			// table must handle null.
			m_AllChecksHashTable = (System.Collections.Hashtable)this.GetStateValue(m_AllChecks);

			return result;
		}

		/// <summary>
		/// Save the state that is specific to the Process Manager Applet
		/// </summary>
		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
			// The hashtable is saved whether final is true or false. Only the base call receives
			// the flag.
			this.SaveStateValue(m_AllChecks, m_AllChecksHashTable);
		}

		/// <summary>
		/// Initialize the view of the Process Manager
		/// </summary>
		public override Result InitView()
		{
			// InitialLoad reads this page name later. No branch there matches the tree page, so
			// the tree gets only the base initial load.
			this.SaveStateValue("CurrentPage", "UseProcessManagerTree.aspx");
			return this.SetViewPage(PageUrl);
		}

		/// <summary>
		/// Manage the initial page run of each pages.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;

			try
			{
				result = base.InitialLoad();
				
				if (result.IsSuccess)
				{
					// Determine which page to initial load
					object pageName = this.GetStateValue("CurrentPage");

					// Names are compared with string.CompareTo, which is case-sensitive. A missing
					// value, or a value of any other type, leaves only the base load.
					if (pageName is string)
					{
						string page = (string)this.GetStateValue("CurrentPage");

						if (page.CompareTo("UseProcessManagerProcessState.aspx") == 0)
						{
							result = InitialLoadProcessState();
						}
						else if (page.CompareTo("UseFeeAtCostSetup.aspx") == 0)
						{
							// For a milestone, the process state box on the setup pages is hidden
							// and its Bind and Moniker are emptied. The fee-type pages instead get
							// the box disabled in DisableAddOn.
							if(this.IsMileStone)
							{
								EditBox _ebProcessState = (EditBox)this.FindControl("ebProcessState");
								if(_ebProcessState != null)
								{
									_ebProcessState.Visible = false;
									_ebProcessState.Bind = "";
									_ebProcessState.Moniker = "";
								}
							}
							// The setup pages pass false to their loaders, while the matching
							// fee-type pages further down pass true.
							result = InitialLoadAtCostFeeSetup(false);
						}
						else if (page.CompareTo("UseFeeAdditionalSetup.aspx") == 0 || page.CompareTo("UseFeeAdditionalSetupBilling.aspx") == 0)
						{
							if(this.IsMileStone)
							{
								EditBox _ebProcessState = (EditBox)this.FindControl("ebProcessState");
								if(_ebProcessState != null)
								{
									_ebProcessState.Visible = false;
									_ebProcessState.Bind = "";
									_ebProcessState.Moniker = "";
								}
							}
							result = InitialLoadAdditionalFeeSetup(false);
						}
						else if (page.CompareTo("UseFeeInitialDepositSetup.aspx") == 0 || page.CompareTo("UseFeeInitialDepositSetupBilling.aspx") == 0)
						{
							if(this.IsMileStone)
							{
								EditBox _ebProcessState = (EditBox)this.FindControl("ebProcessState");
								if(_ebProcessState != null)
								{
									_ebProcessState.Visible = false;
									_ebProcessState.Bind = "";
									_ebProcessState.Moniker = "";
								}
							}
							result = InitialLoadInitialDepositFeeSetup(false);
						}
						else if (page.CompareTo("UseFeeSetup.aspx") == 0)
						{
							// Focus is placed on the fee description field before the shared fee
							// setup loader runs. This page passes false, while the add-on and
							// standard pages pass true.
							UseFeeSetup ufSetup = this.VContext.Page as UseFeeSetup;
							ufSetup.AddCommand(new CmdSetFocus(ufSetup.FeeDescription.ClientID));
							result = InitialLoadFeeSetup(false);
						}
						else if (page.CompareTo("UseFeeSetupAddOn.aspx") == 0)
						{
							UseFeeSetupAddOn ufSetupAddOn = this.VContext.Page as UseFeeSetupAddOn;
							ufSetupAddOn.AddCommand(new CmdSetFocus(ufSetupAddOn.FeeDescription.ClientID));
							result = InitialLoadFeeSetup(true);
						}
						else if (page.CompareTo("UseFeeStandard.aspx") == 0)
						{
							UseFeeStandard ufSetup = this.VContext.Page as UseFeeStandard;
							ufSetup.AddCommand(new CmdSetFocus(ufSetup.FeeDescription.ClientID));
							result = InitialLoadFeeSetup(true);
						}
						else if (page.CompareTo("UseFeeInitialDeposit.aspx") == 0)
						{
							result = InitialLoadInitialDepositFeeSetup(true);
						}
						else if (page.CompareTo("UseFeeAdditionalDeposit.aspx") == 0)
						{
							result = InitialLoadAdditionalFeeSetup(true);
						}
						else if (page.CompareTo("UseFeeAtCost.aspx") == 0)
						{
							result = InitialLoadAtCostFeeSetup(true);
						}
						else if (page.CompareTo("UseProcessManagerStatusCheck.aspx") == 0)
						{
							result = InitialLoadProcessStateStatusCheck();
						}
						else if (page.CompareTo("UseFeeGroup.aspx") == 0)
						{
							result = InitialLoadFeeGroup();
						}
						else if (page.CompareTo("UseApplicationTypeData.aspx") == 0)
						{
							result = InitialLoadApplicationTypeData();
						}
						else if (page.CompareTo("UseContractorLicenseGroup.aspx") == 0 || page.CompareTo("UseContractorLicenseGroupAddOn.aspx") == 0)
						{
							result = InitialLoadLicenseGroup();
						}
					}
					else if(pageName is ApplicationCurrentPage)
					{
						// Only ApplicationCurrentPage.ApplicationType has a loader here. Every
						// other enum value gets only the base load.
						ApplicationCurrentPage page = (ApplicationCurrentPage)pageName;

						if (page == ApplicationCurrentPage.ApplicationType)
						{
							result = InitialLoadApplicationTypeData();
						}
					}
				}
			}
			catch (Exception e)
			{
				// As in SetDefaultValues, the error is shown and swallowed, and the last assigned
				// result is returned.
				OpenErrorBox(e);
			}
			return result;
		}

		/// <summary>
		/// For a milestone, disables the process state edit box instead of hiding it, and always
		/// returns Success. InitialLoadFeeSetup calls it first.
		/// </summary>
		private Result DisableAddOn()
		{
			Result result = Result.Success;

			if (this.IsMileStone)
			{
				EditBox _ebProcessState = (EditBox)FindControl("ebProcessState");
				if(_ebProcessState != null)
				{
					_ebProcessState.Enabled = false;
				}
			}

			return result;
		}

		/// <summary>
		/// Initial load for Process State Page
		/// </summary>
		private Result InitialLoadProcessState()
		{
			Result result = Result.Success;

			try
			{
				string sMode = (string)this.GetStateValue("CurrentMode");
				if (sMode == "Update")
				{
					NavigationBar _nbNavigation = (NavigationBar)this.FindControl("nbUseProcessManagerProcessState");

					if (_nbNavigation != null)
					{
						//Enable the OK.
						_nbNavigation.Items[0].ViewAccessId = 6896;
					}
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return result;
		}

		/// <summary>
		/// Intial load for Fee Setup
		/// </summary>
		/// <param name="bAddOn"></param>
		private Result InitialLoadFeeSetup(bool bAddOn)
		{
			Result result = Result.Success;

			try
			{
				// Result supports +=, so the DisableAddOn outcome is merged into the running
				// result.
				result += DisableAddOn();

				string sMode = (string)this.GetStateValue("CurrentMode");

				// Every later control lookup goes through this page reference, cast as
				// UseFeeStandard.
				UseFeeStandard feeSetup = Page as UseFeeStandard;

				if (sMode == "Update")
				{
					if (bAddOn)
					{
						NavigationBar _nbNavigation = (NavigationBar)feeSetup.FindControl("nbFeeSetup");
						if (_nbNavigation != null)
						{
							_nbNavigation.Items[0].ViewAccessId = 6848;
						}
					}
					else
					{
						NavigationBar _nbNavigation = (NavigationBar)feeSetup.FindControl("nbFeeSetup");
						if (_nbNavigation != null)
						{
							_nbNavigation.Items[0].ViewAccessId = 6848;
						}
					}
				}

				//Set visibility of the Penalty Code Group.
				if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
				{
					EditBox ebPenaltyCode = (EditBox)feeSetup.FindControl(m_CODEControl);
					if(ebPenaltyCode != null)
					{
						ebPenaltyCode.Visible = true;
					}

					CheckBox cbDelinquentExempt = (CheckBox)feeSetup.FindControl("cbDelinquencyExempt");
					if(cbDelinquentExempt != null)
					{
						cbDelinquentExempt.Visible = true;
					}
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return result;
		}
	}
}
