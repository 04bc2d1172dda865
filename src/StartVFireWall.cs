/*
 * Defines the Start-VFireWall cmdlet, which calls VFSServiceController.Start between two verbose
 * messages naming the assembly's product.
 */
using System;
using System.Management.Automation;
using LorreTro.CommonHelpers;

namespace LorreTro.VirtualFirewall.PowerShell
{
    [Cmdlet(VerbsLifecycle.Start, "VFireWall")]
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
            // If Start throws, the exception ends the record before the "is running" message is
            // written.
            VFSServiceController.Start();
            WriteVerbose(String.Format("{0} management service is running.", AssemblyProperties.AssemblyProduct));
        }

        #endregion
    }
}
