/*
 * Writes one object per virtual machine with its ID and whether the Monitoring and AVCheck flags
 * are set in its state. The VMId parameter defaults to Constant.AllMachinesId, and it is passed
 * unchanged to GetVMStates. Only the verbose message depends on whether it is that value, so the
 * returned dictionary alone decides how many objects come out.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.RulesManagement;


namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
	[CLSCompliant(false)]
	[Cmdlet(VerbsCommon.Get, "States")]
	public class GetStates : Cmdlet
	{

		#region Parameters

		[Parameter(Mandatory = false),
		ValidateNotNullOrEmpty]
		public Guid VMId
		{
			get
			{
				return _vmId;
			}
			set
			{
				_vmId = value;
			}
		}

		#endregion

		#region Cmdlet Overrides

		protected override void ProcessRecord()
		{
			base.ProcessRecord();

			// Only the verbose text depends on this test, and the API call below receives the same
			// VMId in both cases.
			if (VMId != Constant.AllMachinesId)
			{
				WriteVerbose(string.Format("Get state for VM: {0}", VMId));
			}
			else
			{
				WriteVerbose("Get state for all VMs");
			}

			Dictionary<Guid, VMState> vmStates = RulesManagementAPI.GetVMStates(VMId);

			foreach (KeyValuePair<Guid, VMState> state in vmStates)
			{
				// Each entry becomes an anonymous object, so its properties show as plain columns
				// in the pipeline.
				WriteObject(new {
					VMId = state.Key,
					MonitoringState = state.Value.IsChecked(VMStates.Monitoring), 
					AVCheckState = state.Value.IsChecked(VMStates.AVCheck)
				});
			}
		}

		#endregion

		#region Fields

		/// <summary>
		/// The default stands for all machines, so calling the cmdlet with no VMId reports every
		/// VM.
		/// </summary>
		private Guid _vmId = Constant.AllMachinesId;

		#endregion
	}
}
