/*
 * Formats trace messages with the invariant culture and forwards them to the diagnostic Logger,
 * tagged with a fixed category and a severity. The public methods differ only in the
 * TraceEventType they pass to TraceMessage.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace LorreTro.VirtualFirewall.PowerShell
{
    /// <summary>
    /// Tracer class
    /// </summary>
    static class Tracer
    {
        /// <summary>
        /// Category written with every message.
        /// </summary>
        const string loggingCategory = "vFWPowershell";

        #region Debug output with Tracer.

        /// <summary>
        /// The format string always goes through String.Format, so literal braces must be doubled
        /// even when no args are supplied, or a FormatException is thrown.
        /// </summary>
        public static void TraceVerbose(string format, params object[] args)
        {
            TraceMessage(String.Format(CultureInfo.InvariantCulture, format, args), TraceEventType.Verbose);
        }

        public static void TraceInformation(string format, params object[] args)
        {
            TraceMessage(String.Format(CultureInfo.InvariantCulture, format, args), TraceEventType.Information);
        }

        public static void TraceWarning(string format, params object[] args)
        {
            TraceMessage(String.Format(CultureInfo.InvariantCulture, format, args), TraceEventType.Warning);
        }

        public static void TraceError(string format, params object[] args)
        {
            TraceMessage(String.Format(CultureInfo.InvariantCulture, format, args), TraceEventType.Error);
        }

        static void TraceMessage(string message, TraceEventType severity)
        {
            LorreTro.VirtualFirewall.Diagnostic.Logging.Logger.Write(message, loggingCategory, severity);
        }

        #endregion Debug output with Tracer.
    }
}
