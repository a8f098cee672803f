using Welririx.Core;
using Welririx.Core.Business;
using Welririx.CDR;

namespace Welririx.CDR.Use {

    public interface IConstraint : IComponent {
        int ConstraintKey { get; set; }
        string ConstraintName { get; set; }
        /// <summary>The application type of an application-type row (none on a milestone row); a
        /// component, despite its name.</summary>
        IApplicationType ApplicationTypeKey { get; }
        /// <summary>The milestone of a milestone row (none on an application-type row).</summary>
        IApplicationProcessState Milestone { get; }
        CDRConstraintsEnum Setting { get; set; }
        CDRConstraintControlEnum ConstraintControlType { get; }
    }

    public interface IConstraintCollection : IComponentCollection {
        /// <summary>The application type key the rows are filtered by (1: milestone rows).</summary>
        int ApplicationTypeKey { get; set; }
        /// <summary>The milestone key the rows are filtered by (1: application-type rows).</summary>
        int Milestone { get; set; }
    }

    /// <summary>How a control of the application pages behaves (default, required, display only ...),
    /// set for an application type or for one of its milestones (natural ID: the owner and the name).</summary>
    public class Constraint : Component, IConstraint {
        private string m_ConstraintName;
        private IApplicationType m_ApplicationTypeKey;
        private IApplicationProcessState m_Milestone;

        public Constraint() : base("ConstraintKey", "ApplicationTypeKey", "Milestone", "ConstraintName") { }

        public int ConstraintKey { get; set; }
        public string ConstraintName { get { return m_ConstraintName ?? ""; } set { m_ConstraintName = value; } }
        public IApplicationType ApplicationTypeKey { get { return Ref(ref m_ApplicationTypeKey); } set { m_ApplicationTypeKey = value; } }
        public IApplicationProcessState Milestone { get { return Ref(ref m_Milestone); } set { m_Milestone = value; } }
        public CDRConstraintsEnum Setting { get; set; }
        public CDRConstraintControlEnum ConstraintControlType { get; set; }
    }

    public class ConstraintCollection : ComponentCollection<IConstraint>, IConstraintCollection {
        public ConstraintCollection() : base("ApplicationTypeKey", "Milestone") { }

        public int ApplicationTypeKey { get; set; }
        public int Milestone { get; set; }
    }
}
