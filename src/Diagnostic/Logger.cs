/*
 * Writes each log entry as one tab-separated line of time, severity, category and message,
 * appended to vfirewall.log in the data folder.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using LorreTro.CommonHelpers;

namespace LorreTro.VirtualFirewall.Diagnostic.Logging
{
    /// <summary>
    /// Appends log lines to vfirewall.log in the data folder.
    /// </summary>
    public static class Logger
    {
        public const string LogFileName = "vfirewall.log";

        public static void Write(string message, string category, TraceEventType severity)
        {
            // AppendAllText creates the file when it is missing; the local time is formatted with
            // the invariant culture, so lines look the same under any user culture.
            File.AppendAllText(DataFolder.GetPath(LogFileName), string.Format(CultureInfo.InvariantCulture,
                "{0:yyyy-MM-dd HH:mm:ss}\t{1}\t{2}\t{3}{4}", DateTime.Now, severity, category, message, Environment.NewLine));
        }
    }
}
