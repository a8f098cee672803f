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
	///		Summary description for UseFeeSetupCalcIDPopup.
	/// </summary>
	public class UseFeeSetupCalcIDPopup : Page
	{
		protected GridColumn intName;
		protected NavigationBar PageNavBar;
		protected Button button1;
		protected Button button2;
		protected Button button3;
		protected Grid CalcGrid;

		/// <summary>
		/// Public read-only access to the grid so other code can read the chosen row; it returns
		/// the same instance as CalcGrid.
		/// </summary>
		public Grid SelectionGrid
		{
			get { return CalcGrid;}
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Handlers are attached before base.OnInit so Page_Load is wired before the Load stage.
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
