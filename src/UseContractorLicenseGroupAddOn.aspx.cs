using System;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// CDR Use Contractor License Group aspx file.
	/// </summary>
	public class UseContractorLicenseGroupAddOn : Welririx.UI.Web.Controls.Page
    {
		protected Welririx.UI.Web.Controls.EditBox EBDescription;
		protected Welririx.UI.Web.Controls.EditBox EBAddOnConditionFormula;
		protected Welririx.UI.Web.Controls.EditBox EBAddOnProcessState;
		protected Welririx.UI.Web.Controls.EditBox EBEffectiveDate;
		protected Welririx.UI.Web.Controls.EditBox EBExpireDate;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLCComments;
		protected Welririx.UI.Web.Controls.EditBox ebAddOnCondHidden;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.NavigationBar NBUseContractorLicenseGroup;
		protected Welririx.UI.Web.Controls.Grid gLicenseGroupTypes;

		#region Page Methods
		/// <summary>
		/// The title is also set in InitializeComponent. Setting it again here means it is set on
		/// every load, not only at init.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			this.HeaderTitle = "UseApplicationWorkflowApplet";
		}
		#endregion

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent sets the header title and attaches Page_Load before base.OnInit
		/// runs.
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
			this.HeaderTitle = "UseApplicationWorkflowApplet";
			this.Load += new System.EventHandler(this.Page_Load);

        }
		#endregion
	}
}
