namespace Welririx.CDR.Use
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Welririx.UI.Web.Controls;

    /// <summary>
    /// Summary description for UseApplicationDetailsEditor.
    /// </summary>
    public class UseApplicationDetailsEditor : Welririx.UI.Web.Controls.InfoViewerPage
    {
        protected Welririx.UI.Web.Controls.GroupBox Groupbox2;
        protected Welririx.UI.Web.Controls.EditBox ebDescription;
        protected Welririx.UI.Web.Controls.EditBox ebConditionFormula;
        /// <summary>
        /// The ID ClassName matches the DetailPageEditBoxID and m_CLASSNAME constants that the
        /// applet uses to read this box.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ClassName;
        protected Welririx.UI.Web.Controls.EditBox ebOrderNo;
        protected Welririx.UI.Web.Controls.EditBox ebProcessState;
        protected Welririx.UI.Web.Controls.EditBox ebConditionFormulaKey;
        protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
        protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
        protected Welririx.UI.Web.Controls.CheckBox cbStartup;
        protected Welririx.UI.Web.Controls.Button bSelectPage;
        /// <summary>
        /// The applet addresses this bar as "nbDetail" when it disables the Save button.
        /// </summary>
        protected Welririx.UI.Web.Controls.NavigationBar nbDetail;


		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// InitializeComponent must run before base.OnInit so that Page_Load is attached before
		/// Load fires.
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
