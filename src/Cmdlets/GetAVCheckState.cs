/*
 * Reports whether antivirus file checking is enabled, for one virtual machine or, by default, for
 * all of them. It asks RulesManagementAPI.GetCheckState for the VMStates.AVCheck state
 * and writes one object per returned machine.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using LorreTro.CommonHelpers;
using LorreTro.RulesManagement;
using LorreTro.CommonHelpers.CommonData;

namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
    /// <summary>
    /// Get-AVCheckState cmdlet get the Antivirus checking state (enabled or not)
    /// </summary>
    [System.CLSCompliant(false)]
    [CmdletAttribute(VerbsCommon.Get, "AVCheckState")]
    public class GetAVCheckState : Cmdlet
    {
        /// <summary>
        /// When -VMId is omitted, the default Constant.AllMachinesId goes to the API as is and
        /// selects the "all VMs" verbose message.
        /// </summary>
        private Guid _VMId = Constant.AllMachinesId;

        /// <summary>
        /// VM Id (Parameter Attribute)
        /// </summary>
        [Parameter(Mandatory = false)]
        [ValidateNotNullOrEmpty()]
        public Guid VMId { get { return _VMId; } set { _VMId = value; } }

		/// <summary>
		/// ProcessRecord override
		/// </summary>
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            if (VMId != Constant.AllMachinesId)
            {
                WriteVerbose(string.Format("Get Antivirus check state state for VM: {0}", VMId));
            }
            else
            {
                WriteVerbose("Get Antivirus check state for all VMs");
            }
            foreach (KeyValuePair<Guid, bool> pair in RulesManagementAPI.GetCheckState(VMId, VMStates.AVCheck))
            {
                // Each pair becomes an anonymous object with VMId and Enable properties; for
                // example, a pair (id, true) appears as VMId=id, Enable=True.
                WriteObject(new { VMId = pair.Key, Enable = pair.Value });
            }
        }
    }
}
