namespace Welririx.CDR.Use
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.UI.Web.Events;
	using Welririx.Core;
	using Welririx.UI.Web.Controls;

	/// <summary>
	///		Summary description for UseProcessManagerApTypeDetail.
	/// </summary>
	public class UseProcessManagerApTypeDetail : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		protected Welririx.UI.Web.Controls.CheckBox cbIsInitialState;
		protected Welririx.UI.Web.Controls.CheckBox cbIsCompleted;
		protected Welririx.UI.Web.Controls.NavigationBar nbUseProcessManagerApTypeDetail;
		protected Welririx.UI.Web.Controls.EditBox ebApplTypeDesc;
		protected Welririx.UI.Web.Controls.EditBox ebApType;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			
			base.OnInit(e);
		}

		private void InitializeComponent()
		{   
			this.HeaderTitle = "Application Type Milestone";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
