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
	/// The page is a stand alone page used for creating and editing Inspection Schedule.  
	/// Since it is a stand alone page, it could only be opened as a Modal page.
	/// </summary>
	public class UseInspectionScheduleEdit : Page
			{
				/// <summary>
				/// UseInspectionScheduleEditApplet looks up ebAddOn, ebInspectionType and
				/// ebCondFormula by these IDs. Renaming them breaks its control reads and writes.
				/// </summary>
				protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
				protected Welririx.UI.Web.Controls.EditBox ebEffective;
				protected Welririx.UI.Web.Controls.EditBox ebExpire;
				protected Welririx.UI.Web.Controls.EditBox ebCondFormula;
				protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
				protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer1;
				protected Welririx.UI.Web.Controls.GroupBox gbRecurrence;
				protected Welririx.UI.Web.Controls.EditBox ebInspectionType;
				protected Welririx.UI.Web.Controls.EditBox ebAddOn;
				protected Welririx.UI.Web.Controls.GroupBox gbComments;
				protected Welririx.UI.Web.Controls.HTMLComments htmlComments;
				protected Welririx.UI.Web.Controls.CheckBox cbAutoAssign;
				protected Welririx.UI.Web.Controls.CheckBox cbHold;
				protected Welririx.UI.Web.Controls.CheckBox cbAddAsHold;
				protected Welririx.UI.Web.Controls.EditBox ebAssignTo;


		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the Load handler is attached before any
		/// Load event fires.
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
