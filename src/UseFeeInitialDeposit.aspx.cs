namespace Welririx.CDR.Use
{
	using Welririx.UI.Web.Controls;

	/// <summary>
	///		Fee type page the process manager opens as UseFeeInitialDeposit.aspx.
	/// </summary>
	public class UseFeeInitialDeposit : Page
	{

	}
}
