namespace Welririx.CDR.Use
{
	using System;
	using System.ComponentModel;
	using System.Web;
	using System.Web.UI.HtmlControls;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.Core;
	using Welririx.Search;

	/// <summary>
	///		Summary description for UseFeeAtCostSetup.
	/// </summary>
	public class UseFeeAtCostSetup : Page
	{
 
		/// <summary>
		/// Field names must match control IDs in the markup; this page adds at-cost specific
		/// controls such as the test-used-for list and the refundable, waivable and auto-pay flags.
		/// </summary>
		protected NavigationBar nbFeeSetup;
		protected EditBox ebFeeDescription;
		protected DropDownBox ddbTestUsedFor;
		protected EditBox ebConditionFormula;
		protected EditBox ebFeeGroup;
		protected EditBox ebProcessState;
		protected DropDownBox ddbFeeValue;
		protected UserControlContainer uccValueSwap;
		protected GroupBox gbValue;
		protected DropDownBox ddbFeeQty;
		protected UserControlContainer uccQtySwap;
		protected GroupBox gbQty;
		protected EditBox ebDestBudgetNo;
		protected EditBox ebEffectiveDate;
		protected EditBox ebExpireDate;
		protected EditBox ebOrderNo;
		protected EditBox ebPayOrder;
		protected EditBox ebInitialDeposit;
		protected CheckBox cbRefundable;
		protected CheckBox cbWaivable;
		protected CheckBox cbAutoPay;
		protected Label Label1;
		protected HTMLComments ebComments;
		protected EditBox ebDPDescription;
		protected EditBox ebConditionFormulaKey;
		protected UserControlContainer uccSwapInspectionReview;
		protected GroupBox GroupBox1;
		protected System.Web.UI.WebControls.AdRotator AdRotator1;
	
		/// <summary>
		/// Empty handler; no state is read or written during load.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Handlers are wired first, then base.OnInit runs, so the Load subscription exists
			// before the page reaches its Load stage.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
		
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
