using System;

namespace Welririx.CDR.Use
{
	//============================================================
	/// <summary>
	/// This page lists the Detail Types that can be shown for a
	/// specific application type, so that the user can select one.
	/// 
	/// The class name, method name and primary key of the selected
	/// Detail Type are what is being returned.
	/// </summary>
	//============================================================
	public class UseApplicationDetailsPopup : Welririx.UI.Web.Controls.Page
    {
		/// <summary>
		/// Grid column fields are bound by name to controls in the page markup, so renaming one
		/// here breaks that binding.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn intName;
		protected Welririx.UI.Web.Controls.NavigationBar PageNavBar;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button button3;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
		protected Welririx.UI.Web.Controls.Grid DetailTypeGrid;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn6;

		private void Page_Load(object sender, System.EventArgs e)
		{			
		}

		/// <summary>
		/// InitializeComponent runs before base.OnInit so that the Page_Load handler is attached
		/// before the base page initialises.
		/// </summary>
		protected override void OnInit(System.EventArgs e)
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
