// Stand-in for the missing platform's tree control and client commands (namespace
// Welririx.UI.Web.Controls): a tree of nodes with context menus that the applet fills through
// commands, and the posted selection state. Written from the callers in src/; not the maker's code.
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;

namespace Welririx.UI.Web.Controls {

    /// <summary>A context-menu entry: its text and the applet method it runs.</summary>
    public class MenuCommand {
        public MenuCommand() { }
        public MenuCommand(string displayText, string handler) { DisplayText = displayText; Handler = handler; }
        public string DisplayText { get; set; }
        public string Handler { get; set; }
        public int ViewAccessId { get; set; }
    }

    public class MenuCommandCollection : List<MenuCommand> { }

    /// <summary>A node of a tree as the applet builds it.</summary>
    public class TreeNodeWeb {
        public TreeNodeWeb(string nodeId, string text) {
            NodeId = nodeId; Text = text; ContextMenu = new MenuCommandCollection(); Children = new List<TreeNodeWeb>();
        }
        public string NodeId { get; set; }
        public string Text { get; set; }
        public string IconUrl { get; set; }
        public MenuCommandCollection ContextMenu { get; set; }
        public bool IsSortedByText { get; set; }
        public bool IsInitiallyExpanded { get; set; }
        public List<TreeNodeWeb> Children { get; private set; }
        /// <summary>Set when the applet said the node has no (more) children.</summary>
        public bool NoMoreChildren { get; set; }
    }

    /// <summary>What a tree posts: the node acted on and the selected nodes (the last is the current one).</summary>
    public class TreeSelectionState {
        public TreeSelectionState() { SelectedNodeIds = new List<string>(); }
        public string TreeId { get; set; }
        public string ActionNodeId { get; set; }
        public IList<string> SelectedNodeIds { get; private set; }
    }

    /// <summary>A static node written in the view, with its context-menu entries (MenuItem children).</summary>
    [ParseChildren(false)]
    public class TreeNode : Control {
        public string Text { get; set; }
    }

    public class MenuItem : Control {
        public string Text { get; set; }
        public string Method { get; set; }
        public int ViewAccessId { get; set; }
    }

    /// <summary>A tree. SelectMethod and ExpandMethod name the applet methods a node selection or expansion runs.</summary>
    [ParseChildren(false)]
    public class Tree : WebControl {
        private List<TreeNodeWeb> m_roots;
        private readonly TreeSelectionState m_state = new TreeSelectionState();

        public string SelectMethod { get; set; }
        public string ExpandMethod { get; set; }

        public TreeSelectionState State { get { m_state.TreeId = ID; return m_state; } }

        /// <summary>The root nodes: the static nodes of the view, then those the applet adds.</summary>
        public List<TreeNodeWeb> Roots {
            get {
                if (m_roots == null) {
                    m_roots = new List<TreeNodeWeb>();
                    foreach (TreeNode n in Controls.OfType<TreeNode>()) {
                        var node = new TreeNodeWeb(n.ID, n.Text);
                        foreach (MenuItem m in n.Controls.OfType<MenuItem>()) node.ContextMenu.Add(new MenuCommand(m.Text, m.Method) { ViewAccessId = m.ViewAccessId });
                        m_roots.Add(node);
                    }
                }
                return m_roots;
            }
        }

        public TreeNodeWeb Find(string nodeId) { return Find(Roots, nodeId); }

        private static TreeNodeWeb Find(List<TreeNodeWeb> nodes, string nodeId) {
            foreach (TreeNodeWeb n in nodes) {
                if (n.NodeId == nodeId) return n;
                TreeNodeWeb c = Find(n.Children, nodeId);
                if (c != null) return c;
            }
            return null;
        }

        /// <summary>The list that holds the node (the roots or its parent's children).</summary>
        public List<TreeNodeWeb> Siblings(string nodeId) {
            if (Roots.Any(n => n.NodeId == nodeId)) return Roots;
            return All(Roots).Select(n => n.Children).FirstOrDefault(c => c.Any(n => n.NodeId == nodeId));
        }

        public static IEnumerable<TreeNodeWeb> All(IEnumerable<TreeNodeWeb> nodes) {
            foreach (TreeNodeWeb n in nodes) {
                yield return n;
                foreach (TreeNodeWeb c in All(n.Children)) yield return c;
            }
        }
    }

    #region Tree commands
    public abstract class TreeCommand : Command {
        protected TreeCommand(string treeId) { TreeId = treeId; }
        public string TreeId { get; private set; }
        public override Result Apply(Page page) {
            var tree = ViewTree.Find(page, TreeId) as Tree;
            return tree == null ? new Result(1, ResultSeverity.Error, "No tree " + TreeId + ".") : Apply(tree);
        }
        protected abstract Result Apply(Tree tree);
        protected static Result NoNode(string id) { return new Result(1, ResultSeverity.Error, "No tree node " + id + "."); }
    }

    public class CmdAddRootTreeNode : TreeCommand {
        private readonly TreeNodeWeb m_node;
        public CmdAddRootTreeNode(string treeId, TreeNodeWeb node) : base(treeId) { m_node = node; }
        protected override Result Apply(Tree tree) {
            tree.Roots.RemoveAll(n => n.NodeId == m_node.NodeId);
            tree.Roots.Add(m_node);
            return Result.Success;
        }
    }

    /// <summary>Adds a child node (replacing one with the same id); the flag expands the parent.</summary>
    public class CmdAddTreeNode : TreeCommand {
        private readonly string m_parent;
        private readonly TreeNodeWeb m_node;
        private readonly bool m_expand;
        public CmdAddTreeNode(string treeId, string parentNodeId, TreeNodeWeb node) : this(treeId, parentNodeId, node, false) { }
        public CmdAddTreeNode(string treeId, string parentNodeId, TreeNodeWeb node, bool expand) : base(treeId) { m_parent = parentNodeId; m_node = node; m_expand = expand; }
        protected override Result Apply(Tree tree) {
            TreeNodeWeb parent = tree.Find(m_parent);
            if (parent == null) return NoNode(m_parent);
            int at = parent.Children.FindIndex(n => n.NodeId == m_node.NodeId);
            if (at >= 0) parent.Children[at] = m_node; else parent.Children.Add(m_node);
            if (parent.IsSortedByText) parent.Children.Sort((a, b) => string.Compare(a.Text, b.Text, System.StringComparison.OrdinalIgnoreCase));
            parent.NoMoreChildren = false;
            if (m_expand) parent.IsInitiallyExpanded = true;
            return Result.Success;
        }
    }

    public class CmdNoMoreTreeNodes : TreeCommand {
        private readonly string m_node;
        public CmdNoMoreTreeNodes(string treeId, string nodeId) : base(treeId) { m_node = nodeId; }
        protected override Result Apply(Tree tree) {
            TreeNodeWeb node = tree.Find(m_node);
            if (node == null) return NoNode(m_node);
            node.NoMoreChildren = node.Children.Count == 0;
            return Result.Success;
        }
    }

    /// <summary>Removes a node's children before it is filled again.</summary>
    public class CmdResetNode : TreeCommand {
        private readonly string m_node;
        public CmdResetNode(string treeId, string nodeId) : base(treeId) { m_node = nodeId; }
        protected override Result Apply(Tree tree) {
            TreeNodeWeb node = tree.Find(m_node);
            if (node == null) return NoNode(m_node);
            node.Children.Clear();
            return Result.Success;
        }
    }

    public class CmdTreeDeleteNode : TreeCommand {
        private readonly string m_node;
        public CmdTreeDeleteNode(string treeId, string nodeId) : base(treeId) { m_node = nodeId; }
        protected override Result Apply(Tree tree) {
            List<TreeNodeWeb> siblings = tree.Siblings(m_node);
            if (siblings == null) return NoNode(m_node);
            siblings.RemoveAll(n => n.NodeId == m_node);
            return Result.Success;
        }
    }

    public class CmdTreeReplaceNode : TreeCommand {
        private readonly string m_node;
        private readonly TreeNodeWeb m_with;
        public CmdTreeReplaceNode(string treeId, string nodeId, TreeNodeWeb with) : base(treeId) { m_node = nodeId; m_with = with; }
        protected override Result Apply(Tree tree) {
            List<TreeNodeWeb> siblings = tree.Siblings(m_node);
            if (siblings == null) return NoNode(m_node);
            int at = siblings.FindIndex(n => n.NodeId == m_node);
            m_with.Children.AddRange(siblings[at].Children);
            siblings[at] = m_with;
            return Result.Success;
        }
    }

    /// <summary>Sets a node's context menu (the flag replaces the entries it had; otherwise they are added).</summary>
    public class CmdAddTreeContextMenuCommands : TreeCommand {
        private readonly string m_node;
        private readonly bool m_replace;
        private readonly MenuCommandCollection m_commands;
        public CmdAddTreeContextMenuCommands(string treeId, string nodeId, bool replace, MenuCommandCollection commands) : base(treeId) {
            m_node = nodeId; m_replace = replace; m_commands = commands;
        }
        protected override Result Apply(Tree tree) {
            TreeNodeWeb node = tree.Find(m_node);
            if (node == null) return NoNode(m_node);
            if (m_replace) node.ContextMenu.Clear();
            node.ContextMenu.AddRange(m_commands);
            return Result.Success;
        }
    }
    #endregion

    #region Other client commands
    /// <summary>Puts the input focus on a control (remembered by the page).</summary>
    public class CmdSetFocus : Command {
        private readonly string m_control;
        public CmdSetFocus(string clientId) { m_control = clientId; }
        public override Result Apply(Page page) { page.FocusedControl = m_control; return Result.Success; }
    }

    /// <summary>Disables or enables a navigation-bar button (the first button, or the one with that id).</summary>
    public class CmdSetInternalButtonDisabled : Command {
        private readonly string m_navBar, m_button;
        private readonly bool m_disabled;
        public CmdSetInternalButtonDisabled(string navBarId, bool disabled) : this(navBarId, null, disabled) { }
        public CmdSetInternalButtonDisabled(string navBarId, string buttonId, bool disabled) { m_navBar = navBarId; m_button = buttonId; m_disabled = disabled; }
        public override Result Apply(Page page) {
            Control c = ViewTree.Find(page, m_button ?? m_navBar);
            var button = c as Button ?? (c is NavigationBar ? ((NavigationBar)c).Items.FirstOrDefault() : null);
            if (button == null) return Result.NoDataFound;
            button.Enabled = !m_disabled;
            return Result.Success;
        }
    }
    #endregion
}
