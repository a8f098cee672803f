namespace Welririx.CDR.Use
{
	using Welririx.UI.Web.Controls;

	/// <summary>
	///		Fee type page the process manager opens as UseFeeGroup.aspx.
	/// </summary>
	public class UseFeeGroup : Page
	{

	}
}
