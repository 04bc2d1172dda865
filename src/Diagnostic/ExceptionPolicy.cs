using System;
using System.Diagnostics;
using LorreTro.VirtualFirewall.Diagnostic.Logging;

namespace LorreTro.VirtualFirewall.Diagnostic.ExceptionHandling
{
    /// <summary>
    /// What the library does with the exceptions it catches.
    /// </summary>
    public static class ExceptionPolicy
    {
        private const string loggingCategory = "Exception";

        /// <summary>
        /// Logs the exception.
        /// </summary>
        public static void HandleException(Exception ex)
        {
            Logger.Write(ex.ToString(), loggingCategory, TraceEventType.Error);
        }

        /// <summary>
        /// Throws the exception, so that it reaches the user.
        /// </summary>
        public static void RaiseException(Exception ex)
        {
            throw ex;
        }
    }
}
