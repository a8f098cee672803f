namespace Welririx.CDR
{
	using System;
	using Welririx.UI.Web;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.Core.Business;
	using Welririx.Core;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// Lists inspection batch settings; this class has no logic beyond wiring Page_Load.
	/// </summary>
	public class UsePeriodicInspectionBatchConfig : Page
	{
		#region Web Form Designer generated code

		/// <summary>
		/// Fields are matched to markup controls by ID, so a field with no matching control stays
		/// null.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gridBatchConfig;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn6;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn7;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn8;
		protected Welririx.UI.Web.Controls.NavigationBar nbInspectionBatchConfig;
		protected Welririx.UI.Web.Controls.Grid gInspectionBatch;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn4;



		//---------------------------------------------------------
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#endregion

		/// <summary>
		/// InitializeComponent runs before base.OnInit, so Page_Load is attached before Load fires.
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

	}
}
