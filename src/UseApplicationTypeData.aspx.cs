using System;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// CDR Use Application Type Data aspx file.
	/// </summary>
	public class UseApplicationTypeData : Welririx.UI.Web.Controls.Page
    {
		/// <summary>
		/// Fields are bound by name to controls in the aspx markup. They must keep the same names
		/// and types as the markup.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar nbCreateUseApplType;
		protected Welririx.UI.Web.Controls.EditBox ebApplicationType;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.EditBox ebAPNoPrefix;
		protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		protected Welririx.UI.Web.Controls.DropDownBox ddbDPDisplayLevel;
		protected Welririx.UI.Web.Controls.HTMLComments htmlcStdOpProc;
		protected Welririx.UI.Web.Controls.GroupBox gbStdOpProc;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDateFormula;
		protected Welririx.UI.Web.Controls.EditBox ebExpDateFormulaHidden;
		protected Welririx.UI.Web.Controls.CheckBox cbAutoFill;
		protected Welririx.UI.Web.Controls.CheckBox Checkbox1;
		protected Welririx.UI.Web.Controls.DropDownBox ddlBillType;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent attaches Page_Load before base.OnInit runs, so the handler is in
		/// place for the Load event.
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
