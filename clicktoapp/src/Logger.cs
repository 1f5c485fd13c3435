using System;
using System.IO;

namespace clicktoapp
{
    /**
     * Appends a line for each message to the log file; until Init names the file it writes nothing.
    **/
    public static class Logger
    {
        static string _version;
        static string _logFile;

        public static void Init(string version, string logFile)
        {
            _version = version;
            _logFile = logFile;
        }

        public static void LogToFile(string message)
        {
            LogToFile(message, null);
        }

        public static void LogToFile(string message, Exception ex)
        {
            if (_logFile == null)
                return;

            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2}", DateTime.Now, _version, message);

            if (ex != null)
                line += " " + ex.Message;

            File.AppendAllText(_logFile, line + Environment.NewLine);
        }
    }
}
