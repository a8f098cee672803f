using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Use {

    public interface IStatusCodeLink : IComponent {
        /// <summary>The application type of the link (a component, despite its name).</summary>
        IApplicationType UseTypeKey { get; }
        IStatusCode StatusCode { get; }
        /// <summary>Stores the link (the status code becomes valid for the application type).</summary>
        Result AddStatusLink();
        /// <summary>Removes the link.</summary>
        Result DeleteStatusLink();
    }

    public interface IStatusCodeLinkCollection : IComponentCollection { }

    /// <summary>Makes a status code valid for an application type (natural ID: the two).</summary>
    public class StatusCodeLink : Component, IStatusCodeLink {
        private IApplicationType m_UseTypeKey;
        private IStatusCode m_StatusCode;

        public StatusCodeLink() : base("StatusCodeLinkKey", "UseTypeKey", "StatusCode") { }

        public int StatusCodeLinkKey { get; set; }
        public IApplicationType UseTypeKey { get { return Ref(ref m_UseTypeKey); } set { m_UseTypeKey = value; } }
        public IStatusCode StatusCode { get { return Ref(ref m_StatusCode); } set { m_StatusCode = value; } }

        public Result AddStatusLink() { return Add(); }

        public Result DeleteStatusLink() { return Delete(); }

        /// <summary>Needs a stored application type and a known status code (found by its code when
        /// only that is set); a code is linked to a type once.</summary>
        public override Result Add() {
            if (UseTypeKey.ApplicationTypeKey <= 1)
                return new Result(1, ResultSeverity.Error, "A status code link needs its application type.");
            if (Converter.CastToInt(StatusCode.PrimaryKey) <= 1 && StatusCode.Code.Length > 0) StatusCode.LoadByID();
            if (Converter.CastToInt(StatusCode.PrimaryKey) <= 1)
                return new Result(1, ResultSeverity.Error, "Invalid Status Code " + StatusCode.Code + ".");
            var existing = new StatusCodeLink();
            existing.UseTypeKey.ApplicationTypeKey = UseTypeKey.ApplicationTypeKey;
            existing.StatusCode.PrimaryKey = StatusCode.PrimaryKey;
            if (!existing.LoadByID().IsNoDataFound)
                return new Result(1, ResultSeverity.Error, "Status code " + StatusCode.Code + " is already linked to application type " + UseTypeKey.ApplicationType + ".");
            return base.Add();
        }

        /// <summary>A link known only by its application type and status code is found by them first.</summary>
        public override Result Delete() {
            if (StatusCodeLinkKey <= 1) {
                if (UseTypeKey.ApplicationTypeKey <= 1 || Converter.CastToInt(StatusCode.PrimaryKey) <= 1) return Result.NoDataFound;
                Result result = LoadByID();
                if (result.HasFailed || result.IsNoDataFound) return result;
            }
            return base.Delete();
        }
    }

    public class StatusCodeLinkCollection : ComponentCollection<IStatusCodeLink>, IStatusCodeLinkCollection {
        public StatusCodeLinkCollection() : base("UseTypeKey") { }

        /// <summary>The application type key the links are filtered by.</summary>
        public int UseTypeKey { get; set; }
    }
}
