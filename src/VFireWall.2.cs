using System;
using System.Diagnostics;
using System.Globalization;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.VirtualFirewall.Diagnostic;
using LorreTro.VirtualFirewall.Diagnostic.ExceptionHandling;
using LorreTro.VirtualFirewall.Diagnostic.Logging;

namespace LorreTro.VirtualFirewall.PowerShell
{
    /// <summary>
    /// Wrapper emitted by Get-VFireWall so the service status appears as a named property on the
    /// output object.
    /// </summary>
    public struct VFireWall
    {
        /// <summary>
        /// Gets or sets the VFW status.
        /// </summary>
        /// <value>The status.</value>
        public VFWStatus Status { get; set; }

    }

    internal static class VFSServiceController
    {
        /// <summary>
        /// Windows service name that every controller operation in this class targets.
        /// </summary>
        public const string ServiceName = "59vFWManager";

        /// <summary>
        /// Gets the Service staus.
        /// </summary>
        /// <returns></returns>
        public static VFWStatus GetStatus()
        {
            // Declared outside the try so the finally block can dispose it whether or not
            // construction succeeded.
            ServiceController serviceController = null;
            try
            {
                serviceController = new ServiceController(ServiceName);
                // Any status other than Running, including StartPending and Paused, falls through
                // and is reported as Stopped.
                if (serviceController.Status == ServiceControllerStatus.Running)
                    return VFWStatus.Running;
            }
            catch (Exception ex)
            {
                // The original exception goes to the handling policy first; the caller then sees a
                // generic InvalidOperationException naming the product.
                ExceptionPolicy.HandleException(ex);
                ExceptionPolicy.RaiseException(
                    new InvalidOperationException(String.Format("Failed to obtain {0} Status.",
                                                                AssemblyProperties.AssemblyProduct)));
            }
            finally
            {
                if (serviceController != null)
                    serviceController.Dispose();
            }

            return VFWStatus.Stopped;
        }

        /// <summary>
        /// Start Service
        /// </summary>
        /// <returns></returns>
        public static Boolean Start()
        {
            ServiceController serviceController = null;
            try
            {
                serviceController = new ServiceController(ServiceName);
                // Returning early when already running makes Start idempotent; calling Start on a
                // running service would throw.
                if (serviceController.Status == ServiceControllerStatus.Running)
                    return true;
                
                // ServiceController.Start only requests the start; the wait loop below confirms
                // the state was actually reached.
                serviceController.Start();
                if (!WaitForStatusChange(serviceController, ServiceControllerStatus.Running))
                    ExceptionPolicy.RaiseException(
                        new InvalidOperationException(String.Format("Failed to start {0}.",
                                                                    AssemblyProperties.AssemblyProduct)));
            }
            catch (Exception ex)
            {
                ExceptionPolicy.HandleException(ex);
                // A timeout raised in the try block is also caught here, so the failure is handled
                // and raised a second time.
                ExceptionPolicy.RaiseException(
                    new InvalidOperationException(String.Format("Failed to start {0}.",
                                                                AssemblyProperties.AssemblyProduct)));
            }
            finally
            {
                if (serviceController != null)
                    serviceController.Dispose();
            }

            // Reached only when RaiseException returns instead of throwing.
            return false;
        }

        /// <summary>
        /// Stop Service
        /// </summary>
        /// <returns></returns>
        public static Boolean Stop()
        {
            ServiceController serviceController = null;
            try
            {
                serviceController = new ServiceController(ServiceName);
                // Returning early when already stopped makes Stop idempotent.
                if (serviceController.Status == ServiceControllerStatus.Stopped)
                    return true;

                serviceController.Stop();
                if (!WaitForStatusChange(serviceController, ServiceControllerStatus.Stopped))
                    ExceptionPolicy.RaiseException(
                        new InvalidOperationException(String.Format("Failed to stop {0}.",
                                                                    AssemblyProperties.AssemblyProduct)));
            }
            catch (Exception ex)
            {
                ExceptionPolicy.HandleException(ex);
                ExceptionPolicy.RaiseException(
                    new InvalidOperationException(String.Format("Failed to stop {0}.",
                                                                AssemblyProperties.AssemblyProduct)));
            }
            finally
            {
                if (serviceController != null)
                    serviceController.Dispose();
            }

            return false;
        }
        /// <summary>
        /// Waits for status change.
        /// </summary>
        /// <param name="controller">The controller.</param>
        /// <param name="status">The status.</param>
        /// <returns></returns>
        private static Boolean WaitForStatusChange(ServiceController controller, ServiceControllerStatus status)
        {
            // Wait for 20 seconds
            for (Int32 i = 0; i < 20; ++i)
            {
                // Refresh is required because ServiceController caches Status; without it the loop
                // would compare a stale value.
                controller.Refresh();
                if (controller.Status == status)
                    return true;
                // Twenty polls one second apart give a timeout of about 20 seconds before false is
                // returned.
                Thread.Sleep(1000);
            }
            return false;
        }
    }

    /// <summary>
    /// Class containing the tracing utilities used by the power shell.
    /// </summary>
    internal static class Tracer
    {
        // Name of the logging category for the power shell
        private const String loggingCategory = "vFWPowershell";

        /// <summary>
        /// Logs a message with verbose severity
        /// </summary>
        /// <param name="format">The format string of the message</param>
        /// <param name="args">The arguments to fill into the format string</param>
        public static void TraceVerbose(String format, params object[] args)
        {
            // Invariant culture keeps traced numbers and dates identical whatever the host's
            // regional settings are.
            TraceMessage(String.Format(CultureInfo.InvariantCulture, format, args), TraceEventType.Verbose);
        }

        /// <summary>
        /// Logs a message with informational severity
        /// </summary>
        /// <param name="format">The format string of the message</param>
        /// <param name="args">The arguments to fill into the format string</param>
        public static void TraceInformation(String format, params object[] args)
        {
            TraceMessage(String.Format(CultureInfo.InvariantCulture, format, args), TraceEventType.Information);
        }

        /// <summary>
        /// Logs a message with warning severity
        /// </summary>
        /// <param name="format">The format string of the message</param>
        /// <param name="args">The arguments to fill into the format string</param>
        public static void TraceWarning(String format, params object[] args)
        {
            TraceMessage(String.Format(CultureInfo.InvariantCulture, format, args), TraceEventType.Warning);
        }

        /// <summary>
        /// Logs a message with error severity
        /// </summary>
        /// <param name="format">The format string of the message</param>
        /// <param name="args">The arguments to fill into the format string</param>
        public static void TraceError(String format, params object[] args)
        {
            TraceMessage(String.Format(CultureInfo.InvariantCulture, format, args), TraceEventType.Error);
        }

        /// <summary>
        /// Logs a message with the specified severity
        /// </summary>
        /// <param name="message">The message to log</param>
        /// <param name="severity">The severity of the message</param>
        private static void TraceMessage(String message, TraceEventType severity)
        {
            Logger.Write(message, loggingCategory, severity);
        }
    }

    [Cmdlet(VerbsCommon.Start, "VFireWall")]
    public sealed class StartVFireWall : Cmdlet
    {
        #region Cmdlet Overrides

        /// <summary>
        /// Executes the cmdlet.
        /// </summary>
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            
            WriteVerbose(String.Format("Stating {0} management service...", AssemblyProperties.AssemblyProduct));
            // The boolean result is ignored; failures reach the user only as exceptions raised
            // inside Start.
            VFSServiceController.Start();
            WriteVerbose(String.Format("{0} management service is running.", AssemblyProperties.AssemblyProduct));
        }

        #endregion
    }
}
