/*
 * Writes the schedules returned by RulesManagementAPI.GetSchedules for the given Id to the
 * pipeline, one Schedule object at a time.
 */
using System;
using System.Management.Automation;
using LorreTro.CommonHelpers;
using LorreTro.RulesManagement;

namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
    /// <summary>
    /// Get-Schedules cmdlet Gets the vFirewall schedule
    /// </summary>
    [System.CLSCompliant(false)]
    [CmdletAttribute(VerbsCommon.Get, "Schedules")]
    public class GetSchedules : Cmdlet
    {
        /// <summary>
        /// Id defaults to Constant.AllMachinesId, which selects the "all schedules" verbose
        /// message; the API receives the value unchanged.
        /// </summary>
        private Guid _id = Constant.AllMachinesId;

        /// <summary>
        /// Id (Parameter Attribute)
        /// </summary>
        [Parameter(Mandatory = false)]
        [ValidateNotNullOrEmpty()]
        public Guid Id { get { return _id; } set { _id = value; } }

		/// <summary>
		/// ProcessRecord override
		/// </summary>
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            if (Id == Constant.AllMachinesId)
                WriteVerbose("Get all schedules");
            else
                WriteVerbose(string.Format("Get schedule with Id: {0}", Id));

            // Schedules are written one by one as the returned sequence is enumerated.
            foreach (Schedule schedule in RulesManagementAPI.GetSchedules(Id))
            {
                WriteObject(schedule);
            }
            WriteVerbose("Get schedules completed");
        }
    }
}
