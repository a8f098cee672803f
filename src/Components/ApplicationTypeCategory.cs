using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface IApplicationTypeCategory : IComponent {
        /// <summary>The key; 1 is the root of the tree (no category).</summary>
        int ApplicationTypeCategoryKey { get; set; }
        string CategoryName { get; set; }
        /// <summary>The category above (key 1: the root).</summary>
        IApplicationTypeCategory ParentCategory { get; }
    }

    public interface IApplicationTypeCategoryCollection : IComponentCollection {
        /// <summary>The parent category key the categories are filtered by (1: the root's).</summary>
        int ParentCategory { get; set; }
    }

    /// <summary>A folder of application types in the process manager tree (natural ID: its name).</summary>
    public class ApplicationTypeCategory : CheckedComponent, IApplicationTypeCategory {
        private string m_CategoryName;
        private IApplicationTypeCategory m_ParentCategory;
        private bool m_clearing;

        public ApplicationTypeCategory() : base("ApplicationTypeCategoryKey", "CategoryName") { }

        public int ApplicationTypeCategoryKey { get; set; }
        public string CategoryName { get { return m_CategoryName ?? ""; } set { m_CategoryName = value; } }

        public IApplicationTypeCategory ParentCategory {
            get { return m_clearing ? m_ParentCategory : Ref(ref m_ParentCategory); }
            set { m_ParentCategory = value; }
        }

        /// <summary>Drops the parent instead of clearing it: it is a category too, and clearing it would
        /// create and clear parents without end.</summary>
        public override Result Clear() {
            m_ParentCategory = null;
            m_clearing = true;
            try {
                return base.Clear();
            } finally {
                m_clearing = false;
            }
        }

        /// <summary>Category names are unique.</summary>
        protected override Result CheckBeforeSave(bool adding) {
            if (CategoryName.Trim().Length == 0)
                return new Result(1, ResultSeverity.Error, "A category needs a name.");
            var other = new ApplicationTypeCategory();
            other.CategoryName = CategoryName;
            if (!other.LoadByID().IsNoDataFound && other.ApplicationTypeCategoryKey != ApplicationTypeCategoryKey)
                return new Result(1, ResultSeverity.Error, "Category " + CategoryName + " already exists.");
            return Result.Success;
        }

        /// <summary>A category that still holds categories or application types is not deleted.</summary>
        public override Result Delete() {
            if (ApplicationTypeCategoryKey > 1) {
                var categories = new ApplicationTypeCategoryCollection();
                categories.ParentCategory = ApplicationTypeCategoryKey;
                var types = new ApplicationTypeCollection();
                types.ApplicationTypeCategory = ApplicationTypeCategoryKey;
                if (!categories.Load().IsNoDataFound || !types.Load().IsNoDataFound)
                    return new Result(1, ResultSeverity.Error, "Category " + CategoryName + " still holds categories or application types.");
            }
            return base.Delete();
        }
    }

    public class ApplicationTypeCategoryCollection : ComponentCollection<IApplicationTypeCategory>, IApplicationTypeCategoryCollection {
        public ApplicationTypeCategoryCollection() : base("ParentCategory") { }

        public int ParentCategory { get; set; }
    }
}
