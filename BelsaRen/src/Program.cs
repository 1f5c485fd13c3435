/*
 * Restarts a program: it kills one process matching the given name, waits until no process of that
 * name remains, then launches the start target. The arguments are the start target, the process
 * name and the log file path, in that order. The logger is initialised with the log path before
 * anything else logs. Failures are written to the console and the log instead of being thrown.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using clicktoapp;

namespace BelsaRen
{
    class Program
    {
        public static string VERSION = "0.8";

        static void Main(string[] args)
        {
            // With no arguments only an info box appears; with fewer than three, the args indexing
            // throws into the catch below, so nothing starts.
            if (args.Length == 0)
            {
                MessageBox.Show("BelsaRen (c) 2011 Melridor GmbH, Germany");
                return;
            }

            String start, proc, logFile;

            try {

                start = args[0];
                proc = args[1];
                logFile = args[2];

                clicktoapp.Logger.Init(VERSION, logFile);
                clicktoapp.Logger.LogToFile("BelsaRen...");

                IsRunning(proc, true);

                // At most ten checks 500 ms apart, so the wait is about five seconds; start still
                // runs if the process never exits.
                for (int i = 0; i < 10; i++)
                {
                    clicktoapp.Logger.LogToFile("Starting attempt" + i);

                    if (!IsRunning(proc, false))
                        break;
                    else
                        Thread.Sleep(500);
                }
                
                clicktoapp.Logger.LogToFile("Starting.." + start);

                Process.Start(start);

            } catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
                Logger.LogToFile("starting", e);
            }

        }

        private static bool IsRunning(string name, bool kill)
        {
            try
            {
                Process[] procs = Process.GetProcesses();

                for (int i = 0; i < procs.Length; i++)
                {

                    // Process names are lowercased but name is not, so it must be given in lower
                    // case to match; name + ".exe" lets the argument carry the extension.
                    if (procs[i].ProcessName.ToLower() == name || procs[i].ProcessName.ToLower() == name + ".exe")
                    {
                        if (kill)
                        {
                            clicktoapp.Logger.LogToFile ("Found/kill: " + name);
                            procs[i].Kill();
                        }

                        // Stops at the first match, so when kill is true only one process of that
                        // name is killed per call.
                        return true;
                    }
                }

                // Reached only when nothing matched, so every check after the process is gone logs
                // this line.
                clicktoapp.Logger.LogToFile ("NO process found!");
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
                clicktoapp.Logger.LogToFile("is running: ", e);
            }

            // Also returned after an exception, so a failed process listing counts as not running
            // and ends the wait loop.
            return false;
        }
    }
}
