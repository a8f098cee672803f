// Stand-in for the portal (host program): `WelririxHost.exe [--data FILE] [script]` runs the host
// commands from the script file, else from standard input, in the ASP.NET domain of src/.
using System;
using System.IO;

namespace Welririx.Host {

    public static class Program {
        public static int Main(string[] args) {
            string data = null, script = null;
            for (int i = 0; i < args.Length; i++) {
                if (args[i] == "--data" && i + 1 < args.Length) data = Path.GetFullPath(args[++i]);
                else script = args[i];
            }
            string bin = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            HostRunner runner = HostRunner.Create(Path.GetDirectoryName(bin), data);
            TextReader input = script == null ? Console.In : new StreamReader(script);
            string line;
            while ((line = input.ReadLine()) != null) {
                if (line.Trim().Length == 0) continue;
                Console.WriteLine("> " + line.Trim());
                Console.Write(runner.Execute(line));
            }
            return 0;
        }
    }
}
