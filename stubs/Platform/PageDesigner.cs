// Stand-ins for another module's page designer, which this module calls by name and which is not
// rebuilt: the wizard that creates a detail page (Welririx.Core.AgencyUtils.CreateDetailPageWizard)
// and the page editor (Welririx.Content.Editor.PageEditorApplet). The pages they make are kept in the
// store as DetailPage rows. Written from the callers in src/ (the detail wizards); not the maker's code.
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Content.Editor {

    /// <summary>A detail page made by the page designer (natural ID: its class name).</summary>
    public class DetailPage : Component {
        public DetailPage() : base("DetailPageKey", "ClassName") { }
        public int DetailPageKey { get; set; }
        /// <summary>"Namespace.Class.Page": the business object's class and the page's name.</summary>
        public string ClassName { get; set; }
        public string Title { get; set; }
        /// <summary>The folder of the agency's page extensions the page is kept in.</summary>
        public string Path { get; set; }
    }

    /// <summary>Shows the page of a class name (with what the designer keeps of it) until it is closed.</summary>
    public class PageEditorApplet : ChildVisualApplet {
        public Result InitView(bool isNew, string className, string title, string description) {
            var page = new Page();
            var stored = new DetailPage { ClassName = className };
            stored.LoadByID();
            page.Controls.Add(new EditBox { ID = "ebClassName", Text = className, Enabled = false });
            page.Controls.Add(new EditBox { ID = "ebDescription", Text = description, Enabled = false });
            page.Controls.Add(new EditBox { ID = "ebPath", Text = stored.Path, Enabled = false });
            page.Controls.Add(new Button { ID = "btnClose", Text = "Close", Method = "OnClose" });
            return Portal.ShowBuiltView(this, "PageEditor", page, true, title);
        }

        public Result OnClose() { return CloseModalView(); }
    }
}

namespace Welririx.Core.AgencyUtils {
    using Welririx.Content.Editor;

    /// <summary>Asks for the new page's name, stores the page and closes with its class part (the business
    /// object's class) and its page part (the name), which the caller joins into the page's class name.</summary>
    public class CreateDetailPageWizard : ChildVisualApplet {
        public Result InitView(string title, string businessObject, string pickerApplet, string path) {
            SaveStateValue("BusinessObject", businessObject);
            SaveStateValue("Path", path);
            var page = new Page();
            page.Controls.Add(new EditBox { ID = "ebPageName", Required = true });
            page.Controls.Add(new Button { ID = "btnCreate", Text = "Create", Method = "OnCreate" });
            page.Controls.Add(new Button { ID = "btnCancel", Text = "Cancel", Method = "OnCancel" });
            return Portal.ShowBuiltView(this, "CreateDetailPage", page, true, title);
        }

        public Result OnCreate() {
            string name = Converter.CastToString(GetControlValue("ebPageName")).Trim();
            if (name.Length == 0) return SetValidationMessage("ebPageName", "Enter the page's name.");
            string cls = (string)GetStateValue("BusinessObject");
            var page = new DetailPage { ClassName = cls + "." + name, Title = name, Path = (string)GetStateValue("Path") };
            if (!new DetailPage { ClassName = page.ClassName }.LoadByID().IsNoDataFound)
                return SetValidationMessage("ebPageName", "A page " + page.ClassName + " already exists.");
            Result result = page.Add();
            return result.IsSuccess ? CloseModalView(cls, name) : result;
        }

        public Result OnCancel() { return CloseModalView(); }
    }
}
