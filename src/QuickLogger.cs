using System;
using System.IO;

namespace AddinRibbon
{
    /// <summary>
    /// Appends timestamped lines to the log file in the add-in's temp folder. Savings log from
    /// worker threads, so writes are serialised.
    /// </summary>
    public static class QuickLogger
    {
        public static readonly string LogFile = Path.Combine(Path.GetTempPath(), "AlvavexPdfBrewer", "OfficeAddin", "OfficeAddin.log");
        private static readonly object WriteLock = new object();

        public static void LogInfo(string Message)
        {
            QuickLogger.Write("INFO", Message);
        }

        public static void LogError(string Message)
        {
            QuickLogger.Write("ERROR", Message);
        }

        public static void LogError(string Format, params object[] Args)
        {
            QuickLogger.Write("ERROR", string.Format(Format, Args));
        }

        private static void Write(string Level, string Message)
        {
            lock (QuickLogger.WriteLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(QuickLogger.LogFile));
                File.AppendAllText(QuickLogger.LogFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + Level + " " + Message + Environment.NewLine);
            }
        }
    }
}
