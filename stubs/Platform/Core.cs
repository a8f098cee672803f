// Stand-in for the missing platform: results, conversions and the component factory
// (namespace Welririx.Core). Written from the callers in src/; not the maker's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Welririx.Core {

    public enum ResultSeverity { Success = 0, Information = 1, Warning = 2, Error = 3, Critical = 4, Fatal = 5, Terminal = 6 }

    /// <summary>The outcome of a call: a code, a severity and a text for the user.</summary>
    [Serializable]
    public class Result {
        public const long NoDataFoundCode = 100;

        public static Result Success { get { return new Result(0, ResultSeverity.Success, null); } }
        public static Result NoDataFound { get { return new Result(NoDataFoundCode, ResultSeverity.Information, "No data found."); } }

        public Result(long code, ResultSeverity severity, string description) : this(code, severity, description, null) { }

        public Result(long code, ResultSeverity severity, string description, Exception exception) {
            Code = code; Severity = severity; Description = description; Exception = exception;
        }

        public long Code { get; private set; }
        public ResultSeverity Severity { get; private set; }
        public string Description { get; private set; }
        public Exception Exception { get; private set; }

        public bool IsSuccess { get { return Severity < ResultSeverity.Error; } }
        public bool HasFailed { get { return !IsSuccess; } }
        public bool IsNoDataFound { get { return Code == NoDataFoundCode; } }

        /// <summary>Merges two results: the worse severity wins, both texts are kept.</summary>
        public static Result operator +(Result a, Result b) {
            if ((object)a == null) return b;
            if ((object)b == null) return a;
            Result main = b.Severity > a.Severity || (b.Severity == a.Severity && a.Code == 0) ? b : a;
            string text = string.Join(" ", new[] { a.Description, b.Description }.Where(d => !string.IsNullOrEmpty(d)).Distinct());
            return new Result(main.Code, main.Severity, text.Length == 0 ? null : text, main.Exception ?? a.Exception ?? b.Exception);
        }

        public static bool operator ==(Result a, Result b) {
            if ((object)a == null || (object)b == null) return (object)a == (object)b;
            return a.Code == b.Code && a.Severity == b.Severity;
        }

        public static bool operator !=(Result a, Result b) { return !(a == b); }

        public override bool Equals(object obj) { return obj is Result && this == (Result)obj; }

        public override int GetHashCode() { return Code.GetHashCode() ^ Severity.GetHashCode(); }

        public override string ToString() {
            if (Code == 0 && Severity == ResultSeverity.Success) return "Success";
            return Severity + " " + Code + (string.IsNullOrEmpty(Description) ? "" : ": " + Description);
        }
    }

    public class ResultException : Exception {
        public ResultException(string message, Result result) : base(message) { Result = result; }
        public Result Result { get; private set; }
    }

    public static class NullDefault {
        public const string StringDefault = "";
    }

    /// <summary>Null-safe conversions.</summary>
    public static class Converter {
        public static int CastToInt(object value) {
            if (value == null || value is DBNull) return 0;
            if (value is Enum) return Convert.ToInt32(value);
            int n;
            if (value is string) return int.TryParse((string)value, out n) ? n : 0;
            try { return Convert.ToInt32(value); } catch (Exception) { return 0; }
        }

        public static string CastToString(object value) {
            if (value == null || value is DBNull) return "";
            if (value is DateTime) {
                var d = (DateTime)value;
                return d == DateTime.MinValue ? "" : d.ToString(d.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Converts a value (often a posted string) to a property type.</summary>
        public static object ChangeType(object value, Type type) {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || value is DBNull || (value is string && (string)value == "" && target != typeof(string)))
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (target.IsInstanceOfType(value)) return value;
            var inv = System.Globalization.CultureInfo.InvariantCulture;
            if (target.IsEnum) {
                string s = Convert.ToString(value, inv);
                int n;
                return int.TryParse(s, out n) ? Enum.ToObject(target, n) : Enum.Parse(target, s, true);
            }
            if (target == typeof(bool)) {
                string s = Convert.ToString(value, inv).Trim().ToLowerInvariant();
                return s == "true" || s == "1" || s == "yes" || s == "y" || s == "on" || s == "checked";
            }
            if (target == typeof(DateTime) && value is string) return DateTime.Parse((string)value, inv);
            return Convert.ChangeType(value, target, inv);
        }
    }

    /// <summary>Creates components and applets by class name (moniker) from the loaded assemblies.</summary>
    public static class ServerApplication {
        private static List<Assembly> s_assemblies;

        public static readonly EnumerationsConfig EnumerationsConfig = new EnumerationsConfig();

        public static DateTime GetDateToday() { return DateTime.Today; }

        public static DateTime GetDateNow() { return DateTime.Now; }

        /// <summary>The module's and the stand-ins' assemblies: those loaded, and those in the web root's bin.</summary>
        public static IEnumerable<Assembly> Assemblies {
            get {
                if (s_assemblies == null) {
                    string bin = AppDomain.CurrentDomain.RelativeSearchPath;
                    if (string.IsNullOrEmpty(bin) || !Directory.Exists(bin)) bin = Path.GetDirectoryName(typeof(ServerApplication).Assembly.Location);
                    foreach (string file in Directory.GetFiles(bin, "*.dll")) {
                        try { Assembly.Load(AssemblyName.GetAssemblyName(file)); } catch (Exception) { }
                    }
                    s_assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name.StartsWith("Welririx")).ToList();
                }
                return s_assemblies;
            }
        }

        public static Type FindType(string fullName) {
            foreach (Assembly a in Assemblies) {
                Type t = a.GetType(fullName, false);
                if (t != null) return t;
            }
            return null;
        }

        /// <summary>The concrete class for an interface: the one named like it without the I, else any.</summary>
        public static Type FindImplementation(Type type) {
            if (!type.IsInterface && !type.IsAbstract) return type;
            var all = Assemblies.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .Where(t => !t.IsAbstract && !t.IsInterface && type.IsAssignableFrom(t)).ToList();
            return all.FirstOrDefault(t => "I" + t.Name == type.Name) ?? all.FirstOrDefault();
        }

        public static Business.IComponent NewComponent(string moniker, Business.IComponent parent, object user) {
            return NewComponent(moniker, user);
        }

        public static Business.IComponent NewComponent(string moniker, object user) {
            Type t = moniker == null ? null : FindType(moniker);
            if (t == null || t.IsAbstract || !typeof(Business.IComponent).IsAssignableFrom(t)) return null;
            return (Business.IComponent)Activator.CreateInstance(t);
        }

        public static T NewComponent<T>() where T : class {
            Type t = FindImplementation(typeof(T));
            return t == null ? null : (T)Activator.CreateInstance(t);
        }
    }
}
