namespace Welririx.CDR.Use
{
	using Welririx.UI.Web.Controls;

	/// <summary>
	///		Fee type page the process manager opens as UseFeeStandard.aspx.
	/// </summary>
	public class UseFeeStandard : Page
	{
		protected EditBox ebFeeDescription;

		/// <summary>
		/// The description box, which the applet focuses when the page opens.
		/// </summary>
		internal EditBox FeeDescription
		{
			get { return ebFeeDescription; }
		}
	}
}
