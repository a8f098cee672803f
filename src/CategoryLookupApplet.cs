using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Use {
    /// <summary>
    /// Popup that picks an application-type category from the category tree: closes with the chosen
    /// node, "Root" for the root or the category key as a string.
    /// </summary>
    public class CategoryLookupApplet : ChildVisualApplet {
        private const string m_Tree = "trCategories";
        private const string m_Root = "Root";

        protected override string PageUrl {
            get { return PagePath + "/CategoryLookup.aspx"; }
        }

        /// <summary>Opens the popup with the categories under the root.</summary>
        public Result InitView(bool modal) {
            Result result = Result.Success;
            try {
                result = OpenModalWindow(PageUrl, 300, 400, "Application Type Category");
                if (result.IsSuccess) {
                    result = AddCategoryNodes(1, m_Root);
                }
            } catch (Exception err) {
                OpenErrorBox(err);
            }
            return result;
        }

        /// <summary>Adds the categories under the parent category key to the parent node, and theirs below them.</summary>
        private Result AddCategoryNodes(int parentKey, string parentNodeId) {
            IApplicationTypeCategoryCollection categories = (IApplicationTypeCategoryCollection)NewComponent("Welririx.CDR.Use.ApplicationTypeCategoryCollection");
            categories.ParentCategory = parentKey;
            Result result = categories.Load();
            if (result.IsNoDataFound) {
                return Page.AddCommand(new CmdNoMoreTreeNodes(m_Tree, parentNodeId));
            }
            foreach (IApplicationTypeCategory category in categories) {
                string nodeId = category.ApplicationTypeCategoryKey.ToString();
                TreeNodeWeb node = new TreeNodeWeb(nodeId, category.CategoryName);
                node.IconUrl = "folder";
                result = Page.AddCommand(new CmdAddTreeNode(m_Tree, parentNodeId, node, true));
                if (result.IsSuccess) {
                    result = AddCategoryNodes(category.ApplicationTypeCategoryKey, nodeId);
                }
            }
            return result;
        }

        /// <summary>Returns the selected node to the caller.</summary>
        public Result OnSelect() {
            TreeSelectionState sel = GetControlValue(m_Tree) as TreeSelectionState;
            if (sel == null || sel.SelectedNodeIds.Count == 0) {
                return SetValidationMessage(m_Tree, "Select a category.");
            }
            return CloseModalView(new object[] { sel.SelectedNodeIds[sel.SelectedNodeIds.Count - 1] });
        }

        public Result OnCancel() {
            return CloseModalView();
        }
    }
}
