using System;
using System.Management.Automation;
using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.RulesManagement;


namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
	[Cmdlet(VerbsCommon.Get, "Schedules")]
	[CLSCompliant(false)]
	public class GetSchedules : Cmdlet
	{

		#region Parameters

		[Parameter(Mandatory = false),
		ValidateNotNullOrEmpty]
		public Guid Id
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

			if (Id == Constant.AllMachinesId)
			{
				WriteVerbose("Get all schedules");
			}
			else
			{
				WriteVerbose(string.Format("Get schedule with Id: {0}", Id));
			}
			
			// Id defaults to Constant.AllMachinesId, so omitting it requests all schedules.
			foreach (Schedule schedule in RulesManagementAPI.GetSchedules(Id))
			{
				WriteObject(schedule);
			}

			WriteVerbose("Get schedules completed");
		}

		#endregion

		#region Fields

		private Guid _vmId = Constant.AllMachinesId;

		#endregion
	}
}
