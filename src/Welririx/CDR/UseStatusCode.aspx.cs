/*
 * Declares the status-code grid, its columns, two navigation bars and two buttons as protected
 * fields of a platform page, so its markup binds to them. The only behaviour is wiring an empty
 * Page_Load to Load during OnInit, before the base class initialises.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core.Business;

namespace Welririx.CDR
{
	public class UseStatusCode : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.GridColumn gcAGKey;
		protected Welririx.UI.Web.Controls.GridColumn gcGroup;
		protected Welririx.UI.Web.Controls.GridColumn gcObjectModel;
		protected Welririx.UI.Web.Controls.GridColumn gcProperties;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.GridColumn gcEffectiveDate;
		protected Welririx.UI.Web.Controls.Grid gStatusCode;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.NavigationBar nbStatusCode;
		protected Welririx.UI.Web.Controls.GridColumn gcExpireDate;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			// Attaching the handler ahead of base.OnInit keeps it registered before Init and Load
			// are raised.
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
            this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
