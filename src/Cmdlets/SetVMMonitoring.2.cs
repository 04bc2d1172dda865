using System;
using System.Management.Automation;
using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.RulesManagement;


namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
	[CLSCompliant(false)]
	[Cmdlet(VerbsCommon.Set, "VMMonitoring")]
	public class SetVMMonitoring : Cmdlet
	{
		#region Parameters

		[Parameter(Mandatory = true),
		ValidateNotNullOrEmpty]
		public Guid[] VMIds { get; set; }

		[Parameter(Mandatory = true),
		ValidateNotNullOrEmpty]
		public bool Enable { get; set; }

		#endregion

		#region Cmdlet Overrides

		/// <summary>
		/// Passes all IDs to one SetState call. PowerShell's validation already rejects an empty
		/// array, so the length check only matters when the class is invoked directly.
		/// </summary>
		protected override void ProcessRecord()
		{

			base.ProcessRecord();
			
			if (VMIds.Length == 0)
				ThrowTerminatingError(new ErrorRecord(new ArgumentException("VMIds"), "Invalid Argument", ErrorCategory.InvalidArgument, VMIds));

			RulesManagementAPI.SetState(VMIds, Enable, VMStates.Monitoring);
		}

		#endregion
	}
}
