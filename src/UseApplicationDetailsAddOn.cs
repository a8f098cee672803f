namespace Welririx.CDR.Use
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	/// <summary>
	///		Summary description for UseApplicationDetailsAddOn.
	/// </summary>
    public abstract class UseApplicationDetailsAddOn : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.GridColumn gcCondition;
		protected Welririx.UI.Web.Controls.GridColumn gcConditionKey;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
		protected Welririx.UI.Web.Controls.Grid gridApplicationDetails;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn6;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn7;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn8;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn9;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn10;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn11;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn12;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn13;
		
		// Currently ApplicationDetailTypeKey is not needed because applicationDetails like "Condition", "Edit" etc are just described 
		// in the HTML with a different Hyperlink name. No need to assign key to all of these applicationDetailTypes.... Not required at this point...
        protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
      
		private void Page_Load(object sender, System.EventArgs e)
		{
			// This calls the base pre-render work during Load, so that work also runs at the Load
			// stage in addition to the normal PreRender call.
			base.OnPreRender (e);
			
		}

		/// <summary>
		/// The Load handler is attached in InitializeComponent, which must run before base.OnInit.
		/// </summary>
		protected override void OnInit(EventArgs e)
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
	}
}
