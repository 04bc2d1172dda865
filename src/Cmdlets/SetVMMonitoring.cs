/*
 * Turns monitoring on or off for several virtual machines in one call. It passes the whole VMIds
 * array, the Enable flag and the VMStates.Monitoring state to RulesManagementAPI.SetState.
 */
using System;
using System.Management.Automation;
using LorreTro.VirtualFirewall.PowerShell.AssemblyResources;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.RulesManagement;

namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
    /// <summary>
    /// Set-VMMonitoring cmdlet enables monitoring for VM/s
    /// </summary>
    [System.CLSCompliant(false)]
    [Cmdlet(VerbsCommon.Set, "VMMonitoring")]
    public class SetVMMonitoring : Cmdlet
    {
        /// <summary>
        /// VM Ids (Parameter Attribute)
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty()]
        public Guid[] VMIds { get; set; }

        /// <summary>
        /// flag (Parameter Attribute)
        /// </summary>
        [ValidateNotNullOrEmpty()]
        [Parameter(Mandatory = true)]
        public Boolean Enable { get; set; }

        /// <summary>
		/// ProcessRecord override
		/// </summary>
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // An empty VMIds array ends the cmdlet with a terminating error, so SetState is never
            // called with no machines.
            if (VMIds.Length == 0)
            {
                ThrowTerminatingError(new ErrorRecord(new ArgumentException("VMIds"), "Invalid Argument", ErrorCategory.InvalidArgument, VMIds));
            }

            // No verbose message or output follows: a successful call is silent, and any exception
            // from SetState propagates to PowerShell.
            RulesManagementAPI.SetState(VMIds, Enable, VMStates.Monitoring);
        }
    }
}
