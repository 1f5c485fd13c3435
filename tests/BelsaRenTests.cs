/*
 * Runs the built BelsaRen.exe as a separate mono process and checks its effects from outside. With
 * enough arguments it must end a process found by name, start the given program and log each step.
 * With too few it must print an error and create nothing. Each test works in its own temporary
 * folder and deletes it at the end.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace tests
{
    public class BelsaRenTests
    {
        // Runs the built BelsaRen.exe with mono, as a user would, and returns what it printed
        static string RunBelsaRen(string workDir, string arguments)
        {
            // The program path is quoted so that a base directory containing spaces stays one
            // argument.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BelsaRen.exe") + "\" " + arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.WorkingDirectory = workDir;

            using (Process p = Process.Start(info))
            {
                // All output is read before waiting, so a full output pipe cannot block the child,
                // and the test fails if the child runs past 30 seconds.
                string output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(30000));
                return output;
            }
        }

        static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "belsaren-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void RestartEndsTheProcessAndStartsTheProgram()
        {
            string dir = NewFolder();

            // A copy of sleep under a name of its own, so that only this process can be ended
            string name = "brt" + Guid.NewGuid().ToString("N").Substring(0, 12);
            string sleep = Path.Combine(dir, name);
            File.Copy("/bin/sleep", sleep);
            string start = Path.Combine(dir, "start.sh");
            string started = Path.Combine(dir, "started");
            // The program to start only touches a marker file, so the marker's presence shows that
            // it ran.
            File.WriteAllText(start, "#!/bin/sh\ntouch \"" + started + "\"\n");
            // Both the script and the copied sleep need the execute bit before they can be
            // started.
            Process.Start("chmod", "+x \"" + start + "\" \"" + sleep + "\"").WaitForExit();
            // It sleeps 60 seconds, far longer than the test waits, so an exit within five seconds
            // can only come from BelsaRen ending it.
            Process victim = Process.Start(sleep, "60");

            string log = Path.Combine(dir, "log.txt");
            // The arguments are, in order, the program to start, the name of the process to end,
            // and the log file.
            RunBelsaRen(dir, "\"" + start + "\" " + name + " \"" + log + "\"");

            Assert.True(victim.WaitForExit(5000));
            // Polls up to 50 times at 100 ms, about five seconds, because the started script may
            // finish after BelsaRen has returned.
            for (int i = 0; i < 50 && !File.Exists(started); i++)
                Thread.Sleep(100);
            Assert.True(File.Exists(started));

            // The log must record the start of the run, the process found and ended, the first
            // start attempt and the program started.
            string text = File.ReadAllText(log);
            Assert.Contains("BelsaRen...", text);
            Assert.Contains("Found/kill: " + name, text);
            Assert.Contains("Starting attempt0", text);
            Assert.Contains("Starting.." + start, text);

            Directory.Delete(dir, true);
        }

        [Fact]
        public void TooFewArgumentsPrintsAnErrorAndWritesNoLog()
        {
            string dir = NewFolder();

            // Passes only two arguments, the program and a process name, with no log file.
            string output = RunBelsaRen(dir, "/bin/true brtnone");

            Assert.StartsWith("Error: ", output);
            // The folder is also the working directory, so leaving it empty shows that no log or
            // other file was written.
            Assert.Empty(Directory.GetFileSystemEntries(dir));

            Directory.Delete(dir, true);
        }
    }
}
