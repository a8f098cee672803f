using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    /// <summary>A component whose rules are checked before each save: Add and Update store the row only
    /// when CheckBeforeSave succeeds, and give its result otherwise.</summary>
    public abstract class CheckedComponent : Component {
        protected CheckedComponent(string keyProperty, params string[] idProperties) : base(keyProperty, idProperties) { }

        /// <summary>The rules before a save, with the look-up of references typed as codes; adding is true
        /// for Add (the row is not stored yet) and false for Update.</summary>
        protected abstract Result CheckBeforeSave(bool adding);

        public override Result Add() {
            Result result = CheckBeforeSave(true);
            return result.IsSuccess ? base.Add() : result;
        }

        public override Result Update() {
            Result result = CheckBeforeSave(false);
            return result.IsSuccess ? base.Update() : result;
        }
    }
}
