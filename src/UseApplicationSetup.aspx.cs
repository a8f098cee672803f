/*
 * Code-behind for the fee type setup page. It exposes the fee description box to other classes in
 * the assembly. During Init it sets the page header title and subscribes handlers to Load and to
 * the TextChanged events of the process state and pay order boxes.
 */
namespace Welririx.CDR.Use
{
	using System;
	using System.ComponentModel;
	using System.Web;
	using System.Web.UI.HtmlControls;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.Search;
	using Welririx.Core;

	/// <summary>
	///		Summary description for UseFeeSetup.
	/// </summary>
	public class UseFeeSetup : Page
	{
		

		/// <summary>
		/// ASP.NET binds these fields to the markup controls with matching IDs, so a field whose ID
		/// is missing from the markup stays null.
		/// </summary>
		protected EditBox ebFeeDescription;
		protected EditBox ebEffectiveDate;
		protected EditBox ebExpireDate;
		protected GroupBox gbQty;
		protected EditBox ebDestBudgetNo;
		protected EditBox ebOrderNo;
		protected EditBox ebPayOrder;
		protected CheckBox cbWaivable;
		protected CheckBox cbSurcharge;
		protected CheckBox cbRefundable;
		protected EditBox ebDPDescription;
		protected DropDownBox ddbFeeValue;
		protected UserControlContainer uccValueSwap;
		protected GroupBox gbValue;
		protected UserControlContainer uccQtySwap;
		protected DropDownBox ddbFeeQty;
		protected EditBox ebConditionFormula;
		protected EditBox ebConditionFormulaKey;
		protected NavigationBar nbFeeSetup;
		protected EditBox ebFeeGroup;
		protected Label Label1;
		protected HTMLComments ebComments;
		protected System.Web.UI.WebControls.AdRotator AdRotator1;
		protected EditBox ebProcessState;
		protected CheckBox cbUseInJobEst;
		protected CheckBox cbCashMethod;
		protected CheckBox cbCheckMethod;
		protected CheckBox cbEscrowMethod;
		protected CheckBox cbCreditMethod;
		protected CheckBox cbDebitMethod;
		protected Label lbPaymentMethodTxt;
		protected GroupBox GroupBox1;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Returns the bound control itself rather than its text, so callers in the assembly can
		/// read or change the description box directly.
		/// </summary>
		internal Welririx.UI.Web.Controls.EditBox FeeDescription
		{
			get { return ebFeeDescription; }
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent attaches handlers to ebProcessState and ebPayOrder before
		/// base.OnInit runs, so both controls must be present in the markup or Init throws a
		/// NullReferenceException.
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
			this.ebProcessState.TextChanged += new System.EventHandler(this.ebProcessState1_TextChanged);
			this.ebPayOrder.TextChanged += new System.EventHandler(this.ebPayOrder_TextChanged);
            this.HeaderTitle = "Use Application Fee Type";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void ebPayOrder_TextChanged(object sender, System.EventArgs e)
		{
		}

		private void ebProcessState1_TextChanged(object sender, System.EventArgs e)
		{
		}
	}
}
