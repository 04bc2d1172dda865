using System;
using System.Management.Automation;
using LorreTro.CommonHelpers;
using LorreTro.RulesManagement;

namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
    /// <summary>
    /// <para type="synopsis">
    /// The Remove-Schedules cmdlet is used to delete schedules.
    /// </para>
    /// <para type="description">
    /// The Remove-Schedules cmdlet removes virtual firewall schedules. 
    /// </para>
    /// <para type="example">
    /// <para>Example command:</para>
    /// <c>PS&gt;Remove-Schedules -Id $Id</c>
    /// <para>This example demonstrates how to remove the specified schedule.</para>
    /// </para>
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "Schedules")]
    public class RemoveSchedules : Cmdlet
    {
        /// <summary>
        /// When -Id is omitted it stays Guid.Empty, which is logged as removing all schedules.
        /// </summary>
        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory=false)]
        public Guid Id{ get; set; }

        #region Cmdlet Overrides
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            
            if (Id == Guid.Empty)
            {
                WriteVerbose("Remove all schedules");
            }
            else WriteVerbose(String.Format("Remove schedule with Id: {0}", Id));

            // The same call serves both cases; Guid.Empty is passed through unchanged.
            RulesManagementAPI.RemoveSchedules(Id);
            WriteVerbose("Remove schedules completed");
        }
        #endregion
    }
}
