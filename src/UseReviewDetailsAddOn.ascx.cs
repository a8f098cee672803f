/*
 * Declares the review-details grid and its fifteen columns as protected fields, so the abstract
 * user control's markup can bind to them. During OnInit it wires Page_Load to the Load event,
 * before the base class raises Init.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace Welririx.CDR.Use
{
	public abstract class UseReviewDetailsAddOn : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.GridColumn gcCondition;
		protected Welririx.UI.Web.Controls.GridColumn gcConditionKey;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn6;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn7;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn8;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn9;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn10;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn11;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn12;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn13;
        protected Welririx.UI.Web.Controls.Grid gridReviewDetails;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn14;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn15;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			base.OnPreRender(e);
		}

		protected override void OnInit(EventArgs e)
		{
			// InitializeComponent runs first, so Page_Load is attached before base.OnInit and
			// before Load is raised.
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
           this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
