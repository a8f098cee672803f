namespace Welririx.CDR.Use
{
	/// <summary>
	/// Popup applet that lists the Inspection Detail Types (of the inspection types of an application
	/// type, or those with a page) and returns the class name, method name and key of the selected one,
	/// as UseApplicationDetailsPopupApplet does for application detail types.
	/// </summary>
	public class UseInspectionDetailsPopupApplet : UseApplicationDetailsPopupApplet
	{
		protected override string PageUrl { get { return PagePath + "/UseInspectionDetailsPopup.aspx"; } }

		protected override string Detail { get { return "InspectionDetailType"; } }

		protected override string ApplicationTypePath { get { return "InspectionType.ApplicationType"; } }

		protected override string DetailKeyColumn { get { return "APUSEINSPDTLTYPEKEY"; } }

		protected override string DetailAccessName { get { return "Inspection Detail"; } }

		protected override string PopupTitle { get { return "Inspection Detail Types"; } }
	}
}
