using System;
using System.Management.Automation;
using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.RulesManagement;


namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
	[CLSCompliant(false)]
	[Cmdlet(VerbsCommon.Get, "SchedulesXml")]
	public class GetSchedulesXml : Cmdlet
	{

		#region Parameters

		[Parameter(Mandatory = false),
		ValidateNotNullOrEmpty]
		public Guid Id { get; set; }

		#endregion

		#region Cmdlet Overrides

		protected override void ProcessRecord()
		{
			base.ProcessRecord();

			// Unlike GetSchedules, Id defaults to Guid.Empty here, which is what gets passed to
			// GetSchedules when omitted.
			if(Id == Guid.Empty)
			{
				WriteVerbose("Get all schedules (xml)");
			}
			else
			{
				WriteVerbose(string.Format("Get schedule with Id: {0}", Id));
			}

			foreach (Schedule schedule in RulesManagementAPI.GetSchedules(Id))
			{
				// Writes each schedule's packed form instead of the Schedule object.
				WriteObject(schedule.Pack());
			}
			
			WriteVerbose("Get schedules completed");
		}
		#endregion
	}
}
