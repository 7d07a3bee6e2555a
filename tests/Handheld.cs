using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The handheld stand-in, started beside the tests; its console takes the commands and its
    /// output is kept so that a test can wait for a line.
    /// </summary>
    public sealed class Handheld : IDisposable
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "melnonia-tests");
        private readonly Process process;
        private readonly StringWriter output = new StringWriter();

        /// <summary>
        /// The tests' own registry and window folder, for this process and the stand-ins it starts.
        /// </summary>
        static Handheld()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Folder, "registry"));
            Environment.SetEnvironmentVariable("COREDLL_WINDOWS", Path.Combine(Folder, "windows"));
        }

        public Handheld()
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "MobileRFID.exe");
            start.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            start.UseShellExecute = false;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            process = Process.Start(start);
            process.OutputDataReceived += (sender, e) => { lock (output) output.WriteLine(e.Data); };
            process.BeginOutputReadLine();
            Until(() => Output.Contains("listening"));
        }

        public string Output
        {
            get { lock (output) return output.ToString(); }
        }

        public void Type(string command)
        {
            process.StandardInput.WriteLine(command);
        }

        /// <summary>
        /// Waits up to ten seconds for the condition, and fails the test if it never holds.
        /// </summary>
        public static void Until(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed.TotalSeconds < 10, "timed out waiting");
                Thread.Sleep(100);
            }
        }

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit();
        }
    }
}
