// Stand-in for the portal (host program): runs the host commands inside the ASP.NET application
// domain of the web root src/ and prints what the applets answer. Not the maker's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Hosting;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Page = Welririx.UI.Web.Controls.Page;

namespace Welririx.Host {

    public class HostRunner : MarshalByRefObject {

        /// <summary>Creates the ASP.NET application domain for the web root and a runner inside it.</summary>
        public static HostRunner Create(string webRoot, string dataFile) {
            var runner = (HostRunner)ApplicationHost.CreateApplicationHost(typeof(HostRunner), "/", webRoot);
            runner.Open(dataFile);
            return runner;
        }

        public override object InitializeLifetimeService() { return null; }

        public void Open(string dataFile) {
            if (dataFile != null) Store.Open(dataFile);
        }

        /// <summary>Runs one command line and returns what it printed.</summary>
        public string Execute(string line) {
            List<string> words = Split(line);
            if (words.Count == 0 || words[0].StartsWith("#")) return "";
            var output = new StringBuilder();
            VisualApplet applet = Portal.Current;
            Page page = applet == null ? null : applet.Page;
            Result result = null;
            string cmd = words[0].ToLowerInvariant();
            List<string> rest = words.Skip(1).ToList();
            object[] args = rest.Skip(1).Select(w => (object)new HostText(w)).ToArray();
            switch (cmd) {
                case "start":
                    if (rest.Count == 0) return "usage: start <Full.Applet.Class> [arg ...]\n";
                    result = Portal.Start(rest[0], args);
                    break;
                case "set":
                    if (rest.Count < 1) return "usage: set <controlId> <value>\n";
                    result = Portal.Set(rest[0], rest.Count > 1 ? string.Join(" ", rest.Skip(1)) : "");
                    break;
                case "source":
                    if (rest.Count != 1) return "usage: source <controlId>\n";
                    Portal.SetSource(rest[0]);
                    return "";
                case "click":
                    if (rest.Count == 0) return "usage: click <method> [arg ...]\n";
                    result = Portal.Fire(rest[0], args);
                    break;
                case "row":
                    if (rest.Count >= 2 && (rest[1] == "add" || rest[1] == "update")) {
                        // several rows posted at once are separated by a lone ";"
                        var rows = new List<KeyValuePair<string, IDictionary<string, string>>>();
                        for (int i = 2; ; ) {
                            int end = rest.IndexOf(";", i) < 0 ? rest.Count : rest.IndexOf(";", i);
                            var part = rest.GetRange(i, end - i);
                            string key = part.Count > 0 && !part[0].Contains("=") ? part[0] : null;
                            rows.Add(new KeyValuePair<string, IDictionary<string, string>>(key, part.Skip(key == null ? 0 : 1).Where(w => w.Contains("=")).ToDictionary(w => w.Substring(0, w.IndexOf('=')), w => w.Substring(w.IndexOf('=') + 1))));
                            if (end == rest.Count) break;
                            i = end + 1;
                        }
                        result = Portal.RowEdit(rest[0], rest[1] == "add", rows);
                        break;
                    }
                    if (rest.Count != 3) return "usage: row <gridId> select|delete <key> | row <gridId> add|update [key] <col>=<value> ...\n";
                    result = Portal.Row(rest[0], rest[1].ToLowerInvariant(), rest[2]);
                    break;
                case "node":
                    if (rest.Count != 3 || (rest[2] != "select" && rest[2] != "expand")) return "usage: node <treeId> <nodeId> select|expand\n";
                    result = Portal.Node(rest[0], rest[1], rest[2] == "select");
                    break;
                case "answer":
                    if (rest.Count != 1) return "usage: answer <Yes|No|OK>\n";
                    result = Portal.Answer(rest[0]);
                    break;
                case "show":
                    return Show();
                default:
                    return "unknown command: " + words[0] + "\n";
            }
            output.Append("Result: ").Append(result).Append('\n');
            foreach (string m in Portal.TakeMessages()) output.Append(m).Append('\n');
            VisualApplet now = Portal.Current;
            if (now != applet || (now != null && now.Page != page))
                output.Append(now == null ? "view: (none)" : "view: " + ViewName(now)).Append('\n');
            return output.ToString();
        }

        private static string ViewName(VisualApplet a) {
            string url = Portal.ViewUrl(a) ?? "(none)";
            return url + " (" + a.GetType().FullName + ")";
        }

        /// <summary>The shown view: path, each control and its value, and the open question.</summary>
        public string Show() {
            VisualApplet a = Portal.Current;
            if (a == null) return "view: (none)\n";
            var sb = new StringBuilder();
            sb.Append("view: ").Append(ViewName(a)).Append('\n');
            if (a.Page != null) Describe(a.Page, sb);
            if (Portal.Question != null) sb.Append("question: ").Append(Portal.Question).Append('\n');
            return sb.ToString();
        }

        private static void Describe(Control root, StringBuilder sb) {
            foreach (Control c in ViewTree.All(root).Where(c => c.ID != null)) {
                string flags = (Portal.IsHidden(c) ? " [hidden]" : "") + (Portal.IsDisabled(c) ? " [disabled]" : "");
                string id = ViewTree.Decorated(c);
                if (c is DropDownBox) {
                    var d = (DropDownBox)c;
                    sb.Append("  ").Append(id).Append(" = ").Append(d.Value).Append(" {")
                      .Append(string.Join(", ", d.Items.Select(i => i.Text + "=" + i.Value))).Append('}').Append(flags).Append('\n');
                } else if (c is UserControlContainer) {
                    var uc = c.Controls.OfType<TemplateControl>().FirstOrDefault();
                    VisualApplet hosted = Portal.Current == null ? null : Portal.Hosted(Portal.Current, c.ID);
                    object key = hosted == null || hosted.GetType().GetProperty("PrimaryKey") == null ? null : hosted.GetType().GetProperty("PrimaryKey").GetValue(hosted, null);
                    string held = uc != null ? uc.AppRelativeVirtualPath : hosted != null ? hosted.GetType().FullName + (key == null ? "" : " (key " + key + ")") : "(empty)";
                    sb.Append("  ").Append(id).Append(": ").Append(held).Append(flags).Append('\n');
                } else if (c is Tree) {
                    sb.Append("  ").Append(id).Append(':').Append(flags).Append('\n');
                    DescribeNodes(((Tree)c).Roots, "    ", sb);
                } else if (c is Grid) {
                    GridState g = ((Grid)c).State;
                    sb.Append("  ").Append(id).Append(": ").Append(g.Rows.Count).Append(" rows").Append(flags).Append('\n');
                    foreach (GridState.GridRow r in g.Rows)
                        sb.Append(g.SelectedRows.Cast<GridState.GridRow>().Contains(r) ? "   *[" : "    [").Append(Converter.CastToString(r.Key)).Append("] ")
                          .Append(string.Join(" | ", r.Cells.Cast<GridState.GridCell>().Select(x => x.Column.ID + "=" + Converter.CastToString(x.Value)))).Append('\n');
                } else if (c is IValueControl) {
                    sb.Append("  ").Append(id).Append(" = ").Append(Converter.CastToString(((IValueControl)c).Value)).Append(flags).Append('\n');
                } else if (c is Button && !string.IsNullOrEmpty(((Button)c).Method)) {
                    sb.Append("  ").Append(id).Append(": ").Append(((Button)c).Text).Append(" -> ").Append(((Button)c).Method).Append(flags).Append('\n');
                }
            }
        }

        private static void DescribeNodes(IEnumerable<TreeNodeWeb> nodes, string indent, StringBuilder sb) {
            foreach (TreeNodeWeb n in nodes) {
                sb.Append(indent).Append(n.NodeId).Append(" \"").Append(n.Text).Append('"');
                if (n.Children.Count == 0 && !n.NoMoreChildren) sb.Append(" (+)");
                if (n.ContextMenu.Count > 0) sb.Append(" menu: ").Append(string.Join(", ", n.ContextMenu.Select(m => m.DisplayText + " -> " + m.Handler)));
                sb.Append('\n');
                DescribeNodes(n.Children, indent + "  ", sb);
            }
        }

        /// <summary>Words of a command line; "quoted text" is one word ("" an empty one).</summary>
        public static List<string> Split(string line) {
            var words = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char ch in line ?? "") {
                if (ch == '"') { quoted = !quoted; any = true; }
                else if (char.IsWhiteSpace(ch) && !quoted) {
                    if (any) words.Add(sb.ToString());
                    sb.Clear(); any = false;
                } else { sb.Append(ch); any = true; }
            }
            if (any) words.Add(sb.ToString());
            return words;
        }
    }
}
