/*
 * Supplies the page path, collection moniker and title with which the check-type popup base picks
 * inspection types.
 */
namespace Welririx.CDR.Use {
    /// <summary>Popup that picks inspection types (see UseCheckTypePopupApplet).</summary>
    public class UseInspectionTypePopupApplet : UseCheckTypePopupApplet {
        protected override string PageUrl {
            get { return PagePath + "/UseInspectionTypePopup.aspx"; }
        }

        protected override string CollectionMoniker {
            // This is the full class name of InspectionTypeCollection as a string, so a rename of
            // that class must be repeated here.
            get { return "Welririx.CDR.Use.InspectionTypeCollection"; }
        }

        protected override string Title {
            get { return "Inspection Types"; }
        }
    }
}
