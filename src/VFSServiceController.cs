/*
 * Defines a static helper that queries, starts and stops the
 * local firewall manager Windows service by its fixed name. Each method opens its own
 * ServiceController and disposes it in finally. Failures go first to
 * ExceptionPolicy.HandleException, which then raises an InvalidOperationException with a
 * product-named message. Start and Stop return early when the service is already in the target
 * state and otherwise poll through WaitForStatusChange.
 */
using System;
using System.Management.Automation;
using System.ServiceProcess;
using LorreTro.CommonHelpers;
using LorreTro.VirtualFirewall.Diagnostic.ExceptionHandling;

namespace LorreTro.VirtualFirewall.PowerShell
{
    /// <summary>
    /// VFSServiceController class
    /// </summary>
    static class VFSServiceController
    {
        /// <summary>
        /// Name of the firewall manager service
        /// </summary>
        public const string ServiceName = "59vFWManager";

        /// <summary>
        /// Returns the current status of vFW Service.
        /// </summary>
        /// <returns></returns>
        static public VFWStatus GetStatus()
        {
            ServiceController service = null;
            try
            {
                // Connect to local machine.
                service = new ServiceController(ServiceName);

                // Only Running maps to VFWStatus.Running; every other state, including
                // StartPending, StopPending and Paused, falls through to Stopped.
                if (service.Status == ServiceControllerStatus.Running)
                {
                    return VFWStatus.Running;
                }
            }
            catch (Exception ex)
            {
                ExceptionPolicy.HandleException(ex);

                // raise pretty error message
                ExceptionPolicy.RaiseException(new InvalidOperationException(string.Format("Failed to obtain {0} Status.", AssemblyProperties.AssemblyProduct)));
            }
            finally
            {
                if (service != null)
                    service.Dispose();
            }
            // Reached when the status is anything but Running, and also after the catch block if
            // RaiseException returns normally.
            return VFWStatus.Stopped;
        }

        /// <summary>
        /// Starts vFirewall Service
        /// </summary>
        /// <returns></returns>
        static public bool Start()
        {
            ServiceController service = null;
            try
            {
                // Connect to local machine.
                service = new ServiceController(ServiceName);

                // A running service counts as success without calling Start, which would throw on
                // a service that is already running.
                if (service.Status == ServiceControllerStatus.Running) return true;

                service.Start();

                // Waits up to about 20 seconds for Running; on timeout an error is raised instead
                // of returning true.
                if (WaitForStatusChange(service, ServiceControllerStatus.Running)) return true;
                ExceptionPolicy.RaiseException(new InvalidOperationException(string.Format("Failed to start {0}.", AssemblyProperties.AssemblyProduct)));
            }
            catch (Exception ex)
            {
                ExceptionPolicy.HandleException(ex);

                // raise pretty error message
                ExceptionPolicy.RaiseException(new InvalidOperationException(string.Format("Failed to start {0}.", AssemblyProperties.AssemblyProduct)));
            }
            finally
            {
                if (service != null)
                    service.Dispose();
            }
            // Returned only when the raise calls above return normally instead of throwing.
            return false;
        }

        /// <summary>
        /// Stops vFirewall Service
        /// </summary>
        /// <returns></returns>
        static public bool Stop()
        {
            ServiceController service = null;
            try
            {
                // Connect to local machine.
                service = new ServiceController(ServiceName);

                // A stopped service counts as success without calling Stop.
                if (service.Status == ServiceControllerStatus.Stopped) return true;

                service.Stop();

                if (WaitForStatusChange(service, ServiceControllerStatus.Stopped)) return true;
                ExceptionPolicy.RaiseException(new InvalidOperationException(string.Format("Failed to stop {0}.", AssemblyProperties.AssemblyProduct)));
            }
            catch (Exception ex)
            {
                ExceptionPolicy.HandleException(ex);

                // raise pretty error message
                ExceptionPolicy.RaiseException(new InvalidOperationException(string.Format("Failed to stop {0}.", AssemblyProperties.AssemblyProduct)));
            }
            finally
            {
                if (service != null)
                    service.Dispose();
            }
            return false;
        }

        /// <summary>
        /// Waits service status change
        /// </summary>
        /// <param name="controller">ServiceController instance</param>
        /// <param name="status">ServiceControllerStatus</param>
        /// <returns>true if status changed</returns>
        static bool WaitForStatusChange(ServiceController controller, ServiceControllerStatus status)
        {
            // Polls at most 20 times, one second apart. A service that reaches the target on the
            // third check returns after about 2 seconds, while a timeout takes about 20 seconds
            // because the last failed check still sleeps.
            for (int i = 0; i < 20; i++)
            {
                // Refresh is required because ServiceController caches Status after the first
                // read; without it the loop would keep seeing the old state.
                controller.Refresh();
                if (controller.Status == status)
                {
                    return true;
                }
                System.Threading.Thread.Sleep(1000); // 1 second
            }
            return false;
        }
    }
}
