using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface ICondition : IComponent {
        int ConditionKey { get; set; }
        IConditionType ConditionType { get; }
    }

    public interface IConditionCollection : IComponentCollection {
        /// <summary>The condition type key the conditions are filtered by.</summary>
        int ConditionType { get; set; }
    }

    /// <summary>A condition put on an application (runtime data; here only what the setup needs: a
    /// condition type in use cannot be deleted).</summary>
    public class Condition : Component, ICondition {
        private IConditionType m_ConditionType;

        public Condition() : base("ConditionKey") { }

        public int ConditionKey { get; set; }
        public IConditionType ConditionType { get { return Ref(ref m_ConditionType); } set { m_ConditionType = value; } }
    }

    public class ConditionCollection : ComponentCollection<ICondition>, IConditionCollection {
        public ConditionCollection() : base("ConditionType") { }

        public int ConditionType { get; set; }
    }
}
