namespace Welririx.CDR.Use
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Welririx.UI.Web.Controls;

    /// <summary>
    /// Summary description for UseApplicationDetailsAddOnEditor.
    /// </summary>
    public class UseApplicationDetailsAddOnEditor : Welririx.UI.Web.Controls.InfoViewerPage
    {
        protected Welririx.UI.Web.Controls.EditBox ebConditionFormula; //CDR Display
        protected Welririx.UI.Web.Controls.EditBox ebConditionFormulaKey; //CDR navigation
        /// <summary>
        /// This box is disabled for milestone details, and an empty value resets the process state
        /// to key 1 on save.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebProcessState; //CDR Display
        protected Welririx.UI.Web.Controls.EditBox ebDescription; //CDR Display
        protected Welririx.UI.Web.Controls.EditBox ebOrderNo;
        protected Welririx.UI.Web.Controls.CheckBox cbStartup;
        /// <summary>
        /// The Save button's disable command names this bar by its ID.
        /// </summary>
        protected Welririx.UI.Web.Controls.NavigationBar nbDetail;
        protected Welririx.UI.Web.Controls.EditBox ClassName;
        protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
        protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
        protected Welririx.UI.Web.Controls.Button bSelectPage;
        protected Welririx.UI.Web.Controls.GroupBox Groupbox2;
        private void Page_Load(object sender, System.EventArgs e)
        {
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
