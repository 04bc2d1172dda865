/*
 * Removes schedules through RulesManagementAPI.RemoveSchedules and passes the -Id value unchanged.
 * When Id is omitted it stays Guid.Empty, and the verbose message then reports removal of all
 * schedules.
 */
using System;
using System.Management.Automation;
using LorreTro.VirtualFirewall.PowerShell.AssemblyResources;
using LorreTro.RulesManagement;

namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
    /// <summary>
    /// Remove-Schedules cmdlet removes Schedule(s)
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "Schedules")]
    public class RemoveSchedules : Cmdlet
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

            if (Id == Guid.Empty)
                WriteVerbose("Remove all schedules");
            else
                WriteVerbose(string.Format("Remove schedule with Id: {0}", Id));

            // The same call serves both branches above; only the verbose text depends on Id, and
            // the cmdlet writes nothing to the pipeline.
            RulesManagementAPI.RemoveSchedules(Id);

            WriteVerbose("Remove schedules completed");
        }
    }
}
