namespace Welririx.CDR.Use {
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.UI.Web.Controls;

	/// <summary>
	///		Popup page listing all check types.
	/// </summary>
	public class UseProcessManagerAllCheckTypesPopup : Welririx.UI.Web.Controls.Page {
        /// <summary>
        /// Grid.
        /// </summary>
        protected Grid gAllCheckTypes;
        /// <summary>
        /// Edit box.
        /// </summary>
        protected EditBox ebCode;
        /// <summary>
        /// Groupbox.
        /// </summary>
        protected GroupBox GroupBox1;
        /// <summary>
        /// Navigation bar.
        /// </summary>
        protected NavigationBar nbAllCheckType;

		/// <summary>
		/// Holds only the bound controls for the check type list; the popup has no page logic of
		/// its own.
		/// </summary>
		public UseProcessManagerAllCheckTypesPopup() {
		}

		private void Page_Load(object sender, System.EventArgs e) {
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Hooks Page_Load before base.OnInit, which is the order the designer needs for the load
		/// event to be wired.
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
