namespace Welririx.CDR.Use
{
	using Welririx.UI.Web.Controls;

	/// <summary>
	///		Fee type page the process manager opens as UseFeeAdditionalDeposit.aspx.
	/// </summary>
	public class UseFeeAdditionalDeposit : Page
	{

	}
}
