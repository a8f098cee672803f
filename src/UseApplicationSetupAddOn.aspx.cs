/*
 * Code-behind for an add-on fee setup page. It holds its controls as protected fields, exposes the
 * fee description box to other classes in the assembly, and during Init attaches only an empty
 * Load handler.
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
	///		Summary description for UseFeeSetupAddOn.
	/// </summary>
	public class UseFeeSetupAddOn : Page
	{
		
		
		/// <summary>
		/// ASP.NET fills each field from the markup control whose ID matches its name, and when no
		/// such control exists the field stays null.
		/// </summary>
		protected NavigationBar Navigationbar1;
		protected CheckBox Checkbox1;
		protected CheckBox Checkbox2;
		protected EditBox Editbox10;
		protected CheckBox Checkbox3;
		protected Label Label2;
		protected HTMLComments Htmlcomments1;
		protected EditBox Editbox11;
		/// <summary>
		/// Value and quantity each pair a drop-down with a user control container inside a group
		/// box.
		/// </summary>
		protected DropDownBox ddbFeeValue;
		protected UserControlContainer uccValueSwap;
		protected GroupBox gbValue;
		protected DropDownBox ddbFeeQty;
		protected UserControlContainer uccQtySwap;
		protected GroupBox gbQty;
		protected EditBox ebConditionFormula;
		protected EditBox ebFeeGroup;
		protected EditBox ebDestBudgetNo;
		protected EditBox ebEffectiveDate;
		protected EditBox ebExpireDate;
		protected EditBox ebOrderNo;
		protected EditBox ebConditionFormulaKey;
		protected CheckBox cbWaivable;
		protected CheckBox cbSurcharge;
		protected EditBox ebPayOrder;
		protected CheckBox cbRefundable;
		protected HTMLComments ebComments;
		protected EditBox ebDPDescription;
		protected EditBox ebFeeDescription;
		protected EditBox ebProcessState;
		protected CheckBox cbUseInJobEst;
		protected CheckBox cbCashMethod;
		protected CheckBox cbCheckMethod;
		protected CheckBox cbEscrowMethod;
		protected CheckBox cbCreditMethod;
		protected CheckBox cbDebitMethod;
		protected Label lbPaymentMethodTxt;
		protected GroupBox Groupbox2;

		/// <summary>
		/// Returns the control itself rather than its text, and it is null until the page's control
		/// tree has been built.
		/// </summary>
		internal Welririx.UI.Web.Controls.EditBox FeeDescription
		{
			get { return ebFeeDescription; }
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the Load handler is attached during
		/// Init, well before the Load stage raises it.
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
