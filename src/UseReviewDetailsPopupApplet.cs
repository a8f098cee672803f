namespace Welririx.CDR.Use
{
	/// <summary>
	/// Popup applet that lists the Review Detail Types (of the review types of an application type, or
	/// those with a page) and returns the class name, method name and key of the selected one, as
	/// UseApplicationDetailsPopupApplet does for application detail types.
	/// </summary>
	public class UseReviewDetailsPopupApplet : UseApplicationDetailsPopupApplet
	{
		protected override string PageUrl { get { return PagePath + "/UseReviewDetailsPopup.aspx"; } }

		protected override string Detail { get { return "ReviewDetailType"; } }

		protected override string ApplicationTypePath { get { return "ReviewType.ApplicationType"; } }

		protected override string DetailKeyColumn { get { return "APUSEREVDTLTYPEKEY"; } }

		protected override string DetailAccessName { get { return "Review Detail"; } }

		protected override string PopupTitle { get { return "Review Detail Types"; } }
	}
}
