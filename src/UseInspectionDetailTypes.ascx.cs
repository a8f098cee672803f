/*
 * Declares a user control whose grid, gridInspectionDetails, and its columns are exposed as
 * protected fields, which ASP.NET fills from server controls with the same IDs in the markup. The
 * only behaviour here is wiring the empty Page_Load handler to the Load event during OnInit.
 */
namespace Welririx.CDR.Use
{
    using System;
    using Welririx.UI.Web;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Welririx.Core.Business;
    using Welririx.Core;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Events;

	/// <summary>
	///		Summary description for UseInspectionDetailTypes.
	/// </summary>
	public abstract class UseInspectionDetailTypess : System.Web.UI.UserControl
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
		/// <summary>
		/// The grid that the GridColumn fields belong to; it and its columns are reached only
		/// through these fields, since no code here reads or fills them.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gridInspectionDetails;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn14;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn15;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit so that the Load handler is attached before
		/// the base class finishes initialisation and the page reaches its load stage.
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
