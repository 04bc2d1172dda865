/*
 * Enables or disables antivirus file checking for one virtual machine. It passes the machine id,
 * the Enable flag and VMStates.AVCheck to RulesManagementAPI.SetState.
 */
using System;
using System.Management.Automation;
using LorreTro.RulesManagement;
using LorreTro.CommonHelpers.CommonData;

namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
    /// <summary>
    /// Set-AVCheckState cmdlet enables or disables Antivirus checking state
    /// </summary>
    [System.CLSCompliant(false)]
    [CmdletAttribute(VerbsCommon.Set, "AVCheckState")]
    public class SetAVCheckState : Cmdlet
    {
        /// <summary>
        /// VM Id (Parameter Attribute)
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty()]
        public Guid VMId { get; set; }

        /// <summary>
        /// Enable/Disable flag (Parameter Attribute)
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


            // This verbose message is written before validation, so it also appears for a rejected
            // Guid.Empty id.
            WriteVerbose(string.Format("Set Antivirus check state for VM: {0}", VMId));

            // Guid.Empty passes ValidateNotNullOrEmpty on a Guid, so it is rejected here with a
            // terminating error; unlike Get-AVCheckState, this cmdlet has no all-machines default.
            if (VMId == Guid.Empty)
            {
                ThrowTerminatingError(new ErrorRecord(new ArgumentException("VMId"), "Invalid Argument", ErrorCategory.InvalidArgument, VMId));
            }

            RulesManagementAPI.SetState(VMId, Enable, VMStates.AVCheck);
            // Reached only if SetState returns without throwing; the cmdlet writes nothing to the
            // pipeline.
            WriteVerbose(string.Format("Antivirus check state for VM {0}: {1}", VMId, Enable));
        }
    }
}
