namespace Welririx.CDR.Use {
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.UI.Web.Controls;
	using CheckBox = Welririx.UI.Web.Controls.CheckBox;

	/// <summary>
	///		Permits system setup page.
	/// </summary>
	public class UsePermitsSystemSetup : Welririx.UI.Web.Controls.Page {
        /// <summary>
        /// Groupbox.
        /// </summary>
        protected GroupBox GroupBox2;
        /// <summary>
        /// Groupbox.
        /// </summary>
        protected GroupBox GroupBox3;
        /// <summary>
        /// Edit box.
        /// </summary>
        protected EditBox ebCashBudgetNo;
        /// <summary>
        /// Edit box.
        /// </summary>
        protected EditBox ebOverpaymentBudgetNo;
        /// <summary>
        /// Edit box.
        /// </summary>
        protected EditBox ebRevenueBudgetNo;
        /// <summary>
        /// Dropdown box.
        /// </summary>
        protected DropDownBox dbPropertyOption;
        /// <summary>
        /// Dropdown List item.
        /// </summary>
        protected DropDownItem address;
        /// <summary>
        /// Dropdown List item.
        /// </summary>
        protected DropDownItem parcel;
        /// <summary>
        /// Checkbox.
        /// </summary>
        protected CheckBox ebAutoConfirm;
        /// <summary>
        /// Navigation bar.
        /// </summary>
        protected NavigationBar nbUsePermitsSystemSetup;
        /// <summary>
        /// Dropdown List item.
        /// </summary>
        protected DropDownItem property;
        /// <summary>
        /// Groupbox.
        /// </summary>
        protected GroupBox GroupBox1;

		/// <summary>
		/// Controls are bound by the page base class; this page has no logic of its own, the applet
		/// sets options and saves.
		/// </summary>
		public UsePermitsSystemSetup() {
		}

		private void Page_Load(object sender, System.EventArgs e) {
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent must run before base.OnInit so that Page_Load is hooked before the
		/// page's load events fire.
		/// </summary>
		override protected void OnInit(EventArgs e) {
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
		private void InitializeComponent() {
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

	}
}
