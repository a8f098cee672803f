/*
 * Declares the review-types grid and its columns as protected fields, so the user control's markup
 * can bind to them. Its only code wires an empty Page_Load to the Load event during OnInit.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Welririx.UI.Web;

namespace UseApplicationWorkflowApplet
{
    public class UseReviewTypesGridAddOn : System.Web.UI.UserControl
    {
        protected Welririx.UI.Web.Controls.Grid gridReviewTypes;
        protected Welririx.UI.Web.Controls.GridColumn gcIsDays;
        protected Welririx.UI.Web.Controls.GridColumn gcCondition;
        protected Welririx.UI.Web.Controls.GridColumn gcConditionKey;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn3;

        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        protected override void OnInit(EventArgs e)
        {
            // The Load handler is attached before base.OnInit raises Init, and Load comes later in
            // the life cycle, so the handler is in place in time.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
