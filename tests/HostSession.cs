using System;
using System.IO;
using Welririx.Host;
using Xunit;

// ASP.NET domains are created one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.CDR.Use.Tests {

    /// <summary>One sitting at the host: a fresh ASP.NET domain for src/ with its own store.</summary>
    public sealed class HostSession {
        private readonly HostRunner m_runner;
        private readonly string m_data;

        public HostSession(string dataFile = null) {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "src", "Web.config"))) dir = Path.GetDirectoryName(dir);
            string data = null;
            if (dataFile != null) {
                data = Path.Combine(Path.GetTempPath(), "welririx-" + Guid.NewGuid().ToString("N") + ".tsv");
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", dataFile), data);
            }
            m_runner = HostRunner.Create(Path.Combine(dir, "src"), data);
            m_data = data;
        }

        /// <summary>Runs the command lines and returns what the host printed for the last one.</summary>
        public string Run(params string[] lines) {
            string output = "";
            foreach (string line in lines) output = m_runner.Execute(line);
            return output;
        }

        /// <summary>The rows the sitting stored: the data file it writes back to.</summary>
        public string Stored() {
            return File.ReadAllText(m_data);
        }
    }
}
