using System;

namespace Welririx.CDR.Use
{
	/// <summary>
	/// CDR Use Contractor License Group aspx file.
	/// </summary>
	public class UseContractorLicenseGroup : Welririx.UI.Web.Controls.Page
    {
		protected Welririx.UI.Web.Controls.GridColumn GDColContractorLicenseType;
		protected Welririx.UI.Web.Controls.GridColumn GDColGroupNumber;
		protected Welririx.UI.Web.Controls.NavigationBar NBUseContractorLicenseGroup;
		protected Welririx.UI.Web.Controls.EditBox EBAddOnConditionFormula;
		protected Welririx.UI.Web.Controls.EditBox EBAddOnProcessState;
		protected Welririx.UI.Web.Controls.EditBox EBDescription;
		protected Welririx.UI.Web.Controls.EditBox EBEffectiveDate;
		protected Welririx.UI.Web.Controls.EditBox EBExpireDate;
		protected Welririx.UI.Web.Controls.EditBox ebAddOnCondHidden;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.Grid gLicenseGroupTypes;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLCComments;

		#region Page Methods
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Sets the header title on every load, before the applet renders the page.
			this.HeaderTitle = "UseApplicationWorkflowApplet";
		}
		#endregion

		#region Web Form Designer generated code
		/// <summary>
		/// The handler is attached before base initialisation so that Page_Load, and its header
		/// title, runs on each request.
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
