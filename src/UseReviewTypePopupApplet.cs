/*
 * Supplies the page path, collection moniker and title with which the check-type popup base picks
 * review types.
 */
namespace Welririx.CDR.Use {
    /// <summary>Popup that picks review types (see UseCheckTypePopupApplet).</summary>
    public class UseReviewTypePopupApplet : UseCheckTypePopupApplet {
        protected override string PageUrl {
            get { return PagePath + "/UseReviewTypePopup.aspx"; }
        }

        protected override string CollectionMoniker {
            // This is the full class name of ReviewTypeCollection as a string, so a rename of that
            // class must be repeated here.
            get { return "Welririx.CDR.Use.ReviewTypeCollection"; }
        }

        protected override string Title {
            get { return "Review Types"; }
        }
    }
}
