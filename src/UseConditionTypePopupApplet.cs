/*
 * Supplies the page path, collection moniker and title with which the check-type popup base picks
 * condition types.
 */
namespace Welririx.CDR.Use {
    /// <summary>Popup that picks condition types (see UseCheckTypePopupApplet).</summary>
    public class UseConditionTypePopupApplet : UseCheckTypePopupApplet {
        protected override string PageUrl {
            get { return PagePath + "/UseConditionTypePopup.aspx"; }
        }

        protected override string CollectionMoniker {
            // This is the full class name of ConditionTypeCollection as a string, so a rename of
            // that class must be repeated here.
            get { return "Welririx.CDR.Use.ConditionTypeCollection"; }
        }

        protected override string Title {
            get { return "Condition Types"; }
        }
    }
}
