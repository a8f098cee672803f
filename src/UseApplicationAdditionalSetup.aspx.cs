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
	///		Summary description for UseFeeAdditionalSetup.
	/// </summary>
	public class UseFeeAdditionalSetup : Page
	{
		

		/// <summary>
		/// Fields are bound by ID to controls declared in the matching markup file; renaming or
		/// removing one here without changing the markup leaves it null at run time.
		/// </summary>
		protected NavigationBar nbFeeSetup;
		protected EditBox ebFeeDescription;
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
		protected EditBox ebPayOrder;
		protected EditBox ebInitialDeposit;
		protected Label Label1;
		protected HTMLComments ebComments;
		protected EditBox ebDPDescription;
		protected EditBox ebConditionFormulaKey;
		protected GroupBox GroupBox1;
		protected CheckBox cbCashMethod;
		protected CheckBox cbCheckMethod;
		protected CheckBox cbEscrowMethod;
		protected CheckBox cbCreditMethod;
		protected CheckBox cbDebitMethod;
		protected Label lbPaymentMethodTxt;
		protected System.Web.UI.WebControls.AdRotator AdRotator1;
	
		/// <summary>
		/// Intentionally empty; the page relies on its controls and base Page for behavior, so
		/// nothing is loaded or saved here.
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
			// InitializeComponent runs before base.OnInit so the Load handler is attached before
			// any later lifecycle event can fire.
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
