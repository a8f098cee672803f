// Stand-in for the missing platform's web controls (namespace Welririx.UI.Web.Controls): real
// WebControls with the properties the views set (Bind, Required, handler method names).
// Written from the callers in src/ and the views; not the maker's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;

namespace Welririx.UI.Web.Controls {

    /// <summary>A control whose value is posted and may be bound to a component property.</summary>
    public interface IValueControl {
        string ID { get; }
        string Bind { get; }
        object Value { get; set; }
    }

    /// <summary>A control that names the applet method its user action runs.</summary>
    public interface IEventControl {
        string Method { get; }
    }

    /// <summary>Base of the view pages; client commands act on the page at once.</summary>
    public class Page : System.Web.UI.Page {
        private readonly ScriptManager m_scriptMgr = new ScriptManager();

        public string HeaderTitle { get; set; }

        /// <summary>The control that has the input focus (CmdSetFocus).</summary>
        public string FocusedControl { get; set; }

        public ScriptManager ScriptMgr { get { return m_scriptMgr; } }

        public Result AddCommand(Command cmd) {
            return cmd == null ? Result.Success : cmd.Apply(this);
        }

        public class ScriptManager {
            public readonly List<string> Includes = new List<string>();
        }
    }

    public class InfoViewerPage : Page { }

    public class EditBox : WebControl, IValueControl, IEventControl {
        public event EventHandler TextChanged;
        public string Text { get; set; }
        public string Bind { get; set; }
        public string Moniker { get; set; }
        public bool Required { get; set; }
        /// <summary>The applet method the box's lookup button runs.</summary>
        public string Method { get; set; }
        public object Value {
            get { return Text ?? ""; }
            set {
                string text = Converter.CastToString(value);
                if (text == (Text ?? "")) return;
                Text = text;
                if (TextChanged != null) TextChanged(this, EventArgs.Empty);
            }
        }
    }

    public class CheckBox : WebControl, IValueControl, IEventControl {
        public bool Checked { get; set; }
        public string Bind { get; set; }
        public string Method { get; set; }
        public bool IsVisible { get { return Visible; } set { Visible = value; } }
        public object Value { get { return Checked; } set { Checked = (bool)Converter.ChangeType(value, typeof(bool)); } }
    }

    [ParseChildren(false)]
    public class DropDownBox : WebControl, IValueControl, IEventControl {
        public string Bind { get; set; }
        /// <summary>The applet method a change of the choice runs.</summary>
        public string Method { get; set; }
        public string DefaultValue { get { return Converter.CastToString(Value); } set { Value = value; } }
        private string m_value;
        /// <summary>The chosen value, posted as its text (as a web form posts it).</summary>
        public object Value { get { return m_value; } set { m_value = value == null ? null : Converter.CastToString(value); } }
        public IEnumerable<DropDownItem> Items { get { return Controls.OfType<DropDownItem>(); } }
        public void AddItem(DropDownItem item) { Controls.Add(item); }
    }

    public class DropDownItem : Control {
        public string Text { get; set; }
        public string Value { get; set; }
    }

    /// <summary>A group of radio buttons (its items as DropDownItem children); the value is the chosen item's.</summary>
    public class RadioButtonArray : DropDownBox { }

    public class Button : WebControl, IEventControl {
        public enum PredefinedButtons { None, Save, Cancel, Close, Add, Delete, Search, Select, Clear, Next, Edit, Create }
        public string Text { get; set; }
        public string Method { get; set; }
        public PredefinedButtons PredefinedType { get; set; }
        public int ViewAccessId { get; set; }
    }

    [ParseChildren(false)]
    public class NavigationBar : WebControl {
        public IList<Button> Items { get { return Controls.OfType<Button>().ToList(); } }
    }

    [ParseChildren(false)]
    public class GroupBox : Panel {
        public string Text { get; set; }
    }

    public class Label : WebControl {
        public string Text { get; set; }
    }

    public class HTMLComments : WebControl, IValueControl {
        public string Text { get; set; }
        public string Bind { get; set; }
        public object Value { get { return Text ?? ""; } set { Text = Converter.CastToString(value); } }
    }

    /// <summary>A place in a page that a user control (or a hosted child applet) is swapped into.</summary>
    [ParseChildren(false)]
    public class UserControlContainer : WebControl {
        /// <summary>A child applet the page hosts here (class name), and the path its key is bound to.</summary>
        public string Applet { get; set; }
        public string Bind { get; set; }
    }

    public class CmdSwapView { }

    /// <summary>A client-side command that acts on the shown page.</summary>
    public abstract class Command {
        public abstract Result Apply(Page page);
    }

    public class CmdRemoveDropDownSelection : Command {
        private readonly string m_dropDown, m_text;
        public CmdRemoveDropDownSelection(string dropDownId, string itemText) { m_dropDown = dropDownId; m_text = itemText; }
        public override Result Apply(Page page) {
            var box = ViewTree.Find(page, m_dropDown) as DropDownBox;
            if (box == null) return Result.NoDataFound;
            foreach (DropDownItem i in box.Items.Where(i => i.Text == m_text).ToList()) box.Controls.Remove(i);
            return Result.Success;
        }
    }

    /// <summary>Walks a page's control tree.</summary>
    public static class ViewTree {
        public static IEnumerable<Control> All(Control root) {
            foreach (Control c in root.Controls) {
                yield return c;
                foreach (Control d in All(c)) yield return d;
            }
        }

        /// <summary>The page-unique name: the IDs of the enclosing containers and the control's own, joined by "_".</summary>
        public static string Decorated(Control c) {
            var parts = new List<string> { c.ID };
            for (Control p = c.Parent; p != null && !(p is System.Web.UI.Page); p = p.Parent)
                if (p is UserControlContainer && p.ID != null) parts.Insert(0, p.ID);
            return string.Join("_", parts);
        }

        /// <summary>The control with that ID or decorated name.</summary>
        public static Control Find(Control root, string id) {
            if (root == null || string.IsNullOrEmpty(id)) return null;
            return All(root).FirstOrDefault(c => c.ID != null && Decorated(c) == id) ?? All(root).FirstOrDefault(c => c.ID == id);
        }
    }
}
