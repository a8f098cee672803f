/*
 * Drives a wizard step that chooses the page behind a review detail type. InitView stores the
 * item's class name, description and key in state, picks a radio option and opens UseDetail1.aspx
 * as a modal window; InitialLoad then puts that option back on the page. OnNext reads the chosen
 * option and either starts a child applet to create, edit or select a page, or closes the modal
 * with the stored class. The create and select callbacks close the modal with a joined class name
 * and an action code. CleanUpStateSettings clears the four state keys that InitView saved.
 */
using System;
using Welririx.Core.Business;
using Welririx.Core;
using Welririx.CDR.Use;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use
{
    public class UseReviewDetailWiz : ChildVisualApplet
    {
        /// <summary>
        /// Passed as the title to the create-page wizard in OnNext case 1, and m_EDITPAGETITLE to
        /// the page editor in case 2.
        /// </summary>
        private const string m_CREATEPAGETITLE = "Create Review Detail Type Page";
        private const string m_EDITPAGETITLE = "Edit Review Detail Type Page";
        private const string m_DEFAULTPATH = "CDR/UseApplication/";

        /// <summary>
        /// Heading of the message IsPageInUse shows, followed by one review type and detail type
        /// pair per other user of the page.
        /// </summary>
        private const string m_REVIEWTYPEFOUND = "Page is used by: \r\n\r\n";
        private const string m_REVIEWTYPE = "Review Type";
        private const string m_DETAILTYPE = "Detail Type";

        /// <summary>
        /// Clears exactly the keys InitView saves, so a later InitView starts from its own values.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            this.ClearStateValue("RadioBtnSetting");
            this.ClearStateValue("ClassName");
            this.ClearStateValue("Description");
            this.ClearStateValue("DetailTypeKey");
        }

        protected override Result InitialLoad()
        {
            Result retVal = Result.Success;
            // The radio choice is set from state before the base load runs, so the page opens on
            // the option InitView picked.
            SetControlValue("rbaUseDetail1", (string)GetStateValue("RadioBtnSetting"));
            retVal = base.InitialLoad();
            return retVal;
        }

        public Result InitView(object val)
        {
            Result retVal = Result.Success;

            try
            {
                IReviewDetailType item = (IReviewDetailType)val;

                string pageClass = item.ClassName;
                string pageDescription = item.Description;

                // Option 1 (create) when the item has no page class, 2 (edit) when it has one. For
                // example, ClassName "" gives "1" and any non-empty class gives "2".
                int iRadioButtonSetting = 1;

                if (pageClass.Length > 0)
                {
                    iRadioButtonSetting = 2;
                }

                // The option is stored as a string because InitialLoad casts the state value to
                // string before setting the control.
                SaveStateValue("RadioBtnSetting", iRadioButtonSetting.ToString());
                SaveStateValue("ClassName", pageClass);
                SaveStateValue("Description", pageDescription);
                SaveStateValue("DetailTypeKey", item.ReviewDetailTypeKey);

                // If anything before this throws, for example a cast or a null ClassName, the
                // catch below shows the error and returns it without opening the window.
                retVal = OpenModalWindow(PagePath + "/UseDetail1.aspx", 320, 236, "Review Details"); 
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
                retVal = new Result(1, ResultSeverity.Error, ex.Message, ex);
            }

            return retVal;
        }

        [Obsolete("CSR #90437, This process is no longer required, it's now handled by the AgencyUtils Applet.")]
        private Result RemoveAgencyPageExtension(string PageClass)
        {
            Result retVal = Result.Success;

            return retVal;
        }

        /// <summary>
        /// Returns true when another review detail type uses the same page class. The current
        /// one is skipped by its key so it does not match itself. A failed load or any exception
        /// also gives true, with the failure shown, so the page is kept.
        /// </summary>
        private bool IsPageInUse(string page)
        {
            bool bFound = false;
            Result myResult = Result.Success;
            string sErrMsg = "";

            try
            {
                // The key comes from what InitView stored. If the unboxing to int fails, the catch
                // below reports the page as in use.
                int iDetailTypeKey = (int)GetStateValue("DetailTypeKey");

                IReviewDetailTypeCollection item = (IReviewDetailTypeCollection)NewComponent("Welririx.CDR.Use.ReviewDetailTypeCollection");
                myResult = item.Load();

                if (myResult.IsSuccess && item != null)
                {
                    sErrMsg = m_REVIEWTYPEFOUND;

                    foreach (IReviewDetailType type in item)
                    {
                        // A row matches only on the same class name under a different key, so the
                        // item being edited never counts as a user of its own page.
                        if ((type.ClassName == page) && (type.ReviewDetailTypeKey != iDetailTypeKey))
                        {
                            sErrMsg += m_REVIEWTYPE + ":\t" + type.ReviewType.Code + "\r\n";
                            sErrMsg += m_DETAILTYPE + ":\t" + type.Description + "\r\n";
                            bFound = true;
                        }
                    }
                }
                else
                {
                    // A failed load cannot show that the page is free, so it is kept.
                    sErrMsg = myResult.Description;
                    bFound = true;
                }

                if (bFound)
                {
                    OpenMessageBox(sErrMsg);
                }
            }
            catch (Exception ex)
            {
                bFound = true;
                OpenErrorBox(ex);
            }

            return bFound;
        }

        public Result OnNext()
        {
            Result retVal = Result.Success;

            string sPagePath = m_DEFAULTPATH;
            // The radio value must parse as an integer. Values 1 to 3 start a child applet, 4
            // closes the modal, and any other number falls through and returns Success with
            // nothing done.
            int iPageType = int.Parse((string)GetControlValue(GetDecoratedName("rbaUseDetail1")));
            string sCurrentPageClass = (string)GetStateValue("ClassName");
            string sCurrentPageDescription = (string)GetStateValue("Description");
            
            switch (iPageType)
            {
                //Create popup page
                case 1:
                {
                    // DetailCreatePageClosed receives the wizard's result and closes this modal
                    // with action code 1.
                    retVal = CallChildApplet("Welririx.Core.AgencyUtils.CreateDetailPageWizard", 
                        new EventDelegate(DetailCreatePageClosed), 
                        m_CREATEPAGETITLE, "Welririx.CDR.Use.ReviewDetail", 
                        "Welririx.CDR.Use.UseReviewDetailsPopupApplet", sPagePath);
                    break;
                }

                //Edit popup page
                case 2: 
                {
                    // Without a stored class there is nothing to edit, so the step returns Success
                    // and stays open.
                    if (sCurrentPageClass.Length > 0)
                    {
                        retVal = CallChildApplet("Welririx.Content.Editor.PageEditorApplet",
                            new EventDelegate(DetailEditPageClosed), false,
                            sCurrentPageClass, m_EDITPAGETITLE, sCurrentPageDescription);
                    }
                    
                    break;
                }

                //Select a page
                case 3: 
                {
                    // SelectDetailPageClosed receives the chosen page and closes this modal with
                    // action code 3.
                    retVal = CallChildApplet("Welririx.CDR.Use.UseReviewDetailsPopupApplet", 
                        new EventDelegate(SelectDetailPageClosed));
                    break;
                }

                //Next button
                case 4:
                {
                    if (sCurrentPageClass.Length > 0)
                    {
                        // Layout: [0] a class that is still in use elsewhere, [1] the action code,
                        // [2] a class that is free. For example, class "A.B" unused gives {"", 4,
                        // "A.B"}, while in use it gives {"A.B", 1, ""}.
                        object[] closeArray = new object[3] { "", 1, "" };

                        if (!IsPageInUse(sCurrentPageClass))
                        {
                            closeArray[1] = 4;
                            closeArray[2] = sCurrentPageClass;
                        }
                        else
                        {
                            closeArray[0] = sCurrentPageClass;
                        }
                       
                        // With an empty stored class nothing is closed and the step returns
                        // Success.
                        CloseModalView(closeArray);
                    }

                    break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns Success without closing the modal, so the wizard stays open after the page
        /// editor closes.
        /// </summary>
        public Result DetailEditPageClosed(params object[] val)
        {
            Result retVal = Result.Success;            
            return retVal;
        }

        public Result SelectDetailPageClosed(params object[] val)
        {
            Result retVal = Result.Success;
            // Slot 1 holds the action code 3 for a selected page, and slot 0 receives the joined
            // class name.
            object[] closeArray = new object[2] { "", 3 };

            // Both of the first two values must be non-empty. Otherwise the modal is not closed
            // and Success is still returned.
            if (val.Length > 1 && val[0].ToString().Length > 0 && val[1].ToString().Length > 0)
            {
                // Joins the two values with a dot. For example, {"Ns", "Page"} gives {"Ns.Page",
                // 3}.
                closeArray[0] = val[0].ToString() + "." + val[1].ToString();
                CloseModalView(closeArray);
            }

            return retVal;
        }

        public Result DetailCreatePageClosed(params object[] val)
        {
            Result retVal = Result.Success;
            // Same joining as SelectDetailPageClosed, but it closes with action code 1 for a newly
            // created page.
            object[] closeArray = new object[2] { "", 1};

            if (val.Length > 1 && val[0].ToString().Length > 0 && val[1].ToString().Length > 0)
            {
                closeArray[0] = val[0].ToString() + "." + val[1].ToString();
                CloseModalView(closeArray);
            }
            return retVal;
        }
    }
}
