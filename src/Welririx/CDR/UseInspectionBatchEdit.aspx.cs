namespace Welririx.CDR
{
	using System;
	using System.ComponentModel;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.Core;
	using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.Security;
using Welririx.UI.Web.Controls;
	/// <summary>
	///		Summary description for UseInspectionBatchEdit.
	/// </summary>
	public class UseInspectionBatchEdit : Welririx.UI.Web.Controls.Page
	{
	/// <summary>
	/// Code-behind for the recurring inspection batch page. Its fields bind by name to the controls
	/// declared in the markup, so renaming one breaks that binding.
	/// </summary>
	protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

	protected Welririx.UI.Web.Controls.EditBox ebInspectionType;
	protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer1;
	protected Welririx.UI.Web.Controls.GroupBox gbRecurrence;
	protected Welririx.UI.Web.Controls.EditBox ebApplicationType;
	protected Welririx.UI.Web.Controls.EditBox ebGenThru;
	protected Welririx.UI.Web.Controls.EditBox ebServerName;
	protected Welririx.UI.Web.Controls.EditBox ebEmail;
	protected Welririx.UI.Web.Controls.EditBox ebLogPath;
	protected Welririx.UI.Web.Controls.HTMLComments htmlComments;
	protected Welririx.UI.Web.Controls.GroupBox gbComments;
	protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
	
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent must run before base.OnInit, so that Page_Load is wired up before
		/// the base page raises its load events.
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
		#endregion
	}
}
