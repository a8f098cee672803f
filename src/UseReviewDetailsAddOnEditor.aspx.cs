/*
 * Declares the edit boxes, navigation bar, select button and group box of an info-viewer page as
 * protected fields, so the page markup binds to them. OnInit wires an empty Page_Load to the Load
 * event before calling the base initialisation, and nothing else runs here.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Welririx.Core.Business;
using Welririx.UI.Web;

namespace Welririx.CDR.Use
{
    public class UseReviewDetailsAddOnEditor : Welririx.UI.Web.Controls.InfoViewerPage
    {
        protected Welririx.UI.Web.Controls.EditBox ebConditionFormula;
        protected Welririx.UI.Web.Controls.EditBox ebConditionFormulaKey;
        protected Welririx.UI.Web.Controls.EditBox ebDescription;
        protected Welririx.UI.Web.Controls.EditBox ebOrderNo;
        protected Welririx.UI.Web.Controls.NavigationBar nbDetail;
        protected Welririx.UI.Web.Controls.EditBox Path;
        protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
        protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
        protected Welririx.UI.Web.Controls.EditBox ReviewTypeEditBox;
        protected Welririx.UI.Web.Controls.EditBox DetailPageEditBox;
        protected Welririx.UI.Web.Controls.EditBox ebProcessState;
        protected Welririx.UI.Web.Controls.Button bSelectPage;
        protected Welririx.UI.Web.Controls.GroupBox Groupbox2;

        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        protected override void OnInit(EventArgs e)
        {
            // The handler is attached before base.OnInit raises Init. Load follows later, so the
            // empty handler is registered in time.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
