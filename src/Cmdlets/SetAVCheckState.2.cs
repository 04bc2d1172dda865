using System;
using System.Management.Automation;
using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.RulesManagement;


namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
	[CLSCompliant(false)]
	[Cmdlet(VerbsCommon.Set, "AVCheckState")]
	public class SetAVCheckState : Cmdlet
	{
		#region Parameters

		[Parameter(Mandatory = true),
		ValidateNotNullOrEmpty]
		public Guid VMId { get; set; }

		[Parameter(Mandatory = true),
		ValidateNotNullOrEmpty]
		public bool Enable { get; set; }

		#endregion

		#region Cmdlet Overrides

		protected override void ProcessRecord()
		{
			base.ProcessRecord();

			WriteVerbose(string.Format("Set Antivirus check state for VM: {0}", VMId));
			// The verbose line above is written before this check, so it appears even for an
			// invalid ID.
			if (VMId == Guid.Empty)
				ThrowTerminatingError(new ErrorRecord(new ArgumentException("VMId"), "Invalid Argument", ErrorCategory.InvalidArgument, VMId));

			RulesManagementAPI.SetState(VMId, Enable, VMStates.AVCheck);

			WriteVerbose(string.Format("Antivirus check state for VM {0}: {1}", VMId, Enable));
		}

		#endregion
	}
}
