/*
 * Fetches schedules the same way as Get-Schedules but writes the result of each Schedule's Pack
 * call instead of the Schedule object, giving the XML form.
 */
using System;
using System.Management.Automation;
using LorreTro.CommonHelpers;
using LorreTro.VirtualFirewall.PowerShell.AssemblyResources;
using LorreTro.RulesManagement;

namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
    /// <summary>
    /// Get-SchedulesXml cmdlet gets the vFirewall schedules in XML format
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "SchedulesXml")]
    [System.CLSCompliant(false)]
    public class GetSchedulesXml : Cmdlet
    {
        /// <summary>
        /// Id (Parameter Attribute)
        /// </summary>
        [Parameter(Mandatory = false)]
        [ValidateNotNullOrEmpty()]
        public Guid Id { get; set; }

		/// <summary>
		/// ProcessRecord override
		/// </summary>
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // Unlike Get-Schedules, Id here defaults to Guid.Empty rather than
            // Constant.AllMachinesId, and Guid.Empty selects the "all" verbose message. The value
            // goes to GetSchedules unchanged.
            if (Id == Guid.Empty)
                WriteVerbose("Get all schedules (xml)");
            else
                WriteVerbose(string.Format("Get schedule with Id: {0}", Id));

            foreach (Schedule schedule in RulesManagementAPI.GetSchedules(Id))
            {
                WriteObject(schedule.Pack());
            }
            WriteVerbose("Get schedules completed");
        }
    }
}
