/*
 * Starts the server process once per test run, the first time any member of the class is used, and
 * keeps every line it prints in a list. Reads of that list and the output handler's writes are
 * guarded by the same lock. Tests wait for and parse those lines through WaitFor and SmsCode, and
 * act as the phone user through Scan. AddApp writes app packages into the folder the server
 * serves, either before start-up or while it runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Galvivel.Common;

namespace Galvivel.Tests
{
    /// <summary>
    /// Starts the stand-in server once, at the address the shipped AppConfig.json names, with the
    /// user alice and an apps folder of its own; reads what it prints.
    /// </summary>
    public static class StandInServer
    {
        public static readonly string BaseUrl = GlobalVariable.GetConfigs().ApiBaseUrl;
        /// <summary>
        /// A fresh temp folder per run, named with a Guid's 32 hex digits.
        /// </summary>
        public static readonly string AppsDir = Path.Combine(Path.GetTempPath(), "galvivel-apps-" + Guid.NewGuid().ToString("N"));
        private static readonly List<string> output = new List<string>();
        /// <summary>
        /// Declared after the other fields because static initializers run in order, and Start
        /// needs AppsDir and output to be set already.
        /// </summary>
        private static readonly Process process = Start();

        private static Process Start()
        {
            // Both apps are seeded before start-up so the first download finds them.
            AddApp("resources", "1.0.0", "theme.css");
            AddApp("portal", "1.0.0", "index.html");
            // Users alice and bob with their passwords, the quoted apps folder, and 1.2.0 as the
            // current client version.
            var info = new ProcessStartInfo("dotnet", $"GalvivelServer.dll --urls {BaseUrl} --users alice:secret,bob:pw --apps \"{AppsDir}\" --client-version 1.2.0")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardOutput = true,
            };
            var server = Process.Start(info);
            // Output arrives on another thread and is taken under the lock; the null sent at end
            // of stream is stored as "" so matchers always get a string.
            server.OutputDataReceived += (s, e) => { lock (output) { output.Add(e.Data ?? ""); } };
            server.BeginOutputReadLine();
            // The whole process tree is killed when the test process exits.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => server.Kill(true);
            return server;
        }

        public static void EnsureStarted()
        {
            // The first call also triggers the start through the static initializer.
            WaitFor(line => line.Contains("Now listening on"));
        }

        public static void AddApp(string package, string version, string file)
        {
            Directory.CreateDirectory(Path.Combine(AppsDir, package, version));
            // The file holds "package version", e.g. AddApp("portal", "1.1.0", "index.html")
            // writes "portal 1.1.0".
            File.WriteAllText(Path.Combine(AppsDir, package, version, file), $"{package} {version}");
        }

        /// <summary>
        /// The newest line the server printed that matches, waiting up to 20 s for one.
        /// </summary>
        public static string WaitFor(Func<string, bool> match)
        {
            // 200 tries 100 ms apart give the 20 s limit.
            for (int i = 0; i < 200; i++)
            {
                lock (output)
                {
                    // Lines are never removed, so a match printed earlier still satisfies a later
                    // wait.
                    string line = output.LastOrDefault(match);
                    if (line != null)
                    {
                        return line;
                    }
                }
                // Stops early once the server has exited and falls through to the timeout
                // exception.
                if (process.HasExited)
                {
                    break;
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("the stand-in server printed no such line");
        }

        public static string SmsCode(string kind, string phone)
        {
            // Returns the text after the separator, e.g. "SMS login code for 13900000001: 123456"
            // gives "123456".
            return WaitFor(line => line.StartsWith($"SMS {kind} code for {phone}: ")).Split(": ")[1];
        }

        /// <summary>
        /// Scans a QR session as the user would with the phone.
        /// </summary>
        public static void Scan(string sessionId, string user)
        {
            using (var client = new HttpClient())
            {
                // Posts with no body, blocks on the result, and throws if the server answers with
                // a failure status.
                client.PostAsync($"{BaseUrl}/qr/scan/{sessionId}?user={user}", null).Result.EnsureSuccessStatusCode();
            }
        }
    }
}
