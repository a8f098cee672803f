/*
 * Code-behind for a fee setup page that holds its controls as protected fields and adds no
 * behavior of its own beyond attaching an empty Load handler during Init.
 */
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
	///		Summary description for UseFeeInitialDepositSetup.
	/// </summary>
	public class UseFeeInitialDepositSetup : Page
	{
 
 
	
		/// <summary>
		/// ASP.NET fills each protected field from the markup control with the same ID, so renaming
		/// a field or an ID without changing the other leaves that field null.
		/// </summary>
		protected NavigationBar nbFeeSetup;
		protected EditBox ebFeeDescription;
		protected EditBox ebConditionFormula;
		protected EditBox ebFeeGroup;
		protected EditBox ebProcessState;
		/// <summary>
		/// Value, quantity and minimum balance each use the same trio of controls: a drop-down, a
		/// user control container, and the group box around them.
		/// </summary>
		protected DropDownBox ddbFeeValue;
		protected UserControlContainer uccValueSwap;
		protected GroupBox gbValue;
		protected DropDownBox ddbFeeQty;
		protected UserControlContainer uccQtySwap;
		protected GroupBox gbQty;
		protected DropDownBox ddMinBalance;
		protected UserControlContainer uccMinBal;
		protected GroupBox gbMinBal;
		protected EditBox ebDestBudgetNo;
		protected EditBox ebEffectiveDate;
		protected EditBox ebExpireDate;
		protected EditBox ebOrderNo;
		protected EditBox ebPayOrder;
		protected Label Label1;
		protected HTMLComments ebComments;
		protected EditBox ebDPDescription;
		protected EditBox ebConditionFormulaKey;
		protected EditBox edAdditionalMilestone;
		protected EditBox ebPayFeeMilestone;
		protected CheckBox Checkbox2;
		protected CheckBox CheckBox1;
		protected GroupBox GroupBox1;
		protected EditBox ebAccountPrefix;
		protected CheckBox cbCashMethod;
		protected CheckBox cbCheckMethod;
		protected CheckBox cbEscrowMethod;
		protected CheckBox cbCreditMethod;
		protected CheckBox cbDebitMethod;
		protected Label lbPaymentMethodTxt;
		protected System.Web.UI.WebControls.AdRotator AdRotator1;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the Load subscription is registered
		/// during Init and is in place before the page reaches its Load stage.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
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
