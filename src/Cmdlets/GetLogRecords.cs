using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management.Automation;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.RulesManagement;

namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
    /// <summary>
    /// <para type="synopsis">
    /// Gets a list of log records for the specified virtual machine.
    /// </para>
    /// <para type="description">
    /// Gets a list of log records for the specified virtual machine.
    /// </para>
    /// <para type="example">
    /// <para>Example command:</para>
    /// <c>PS&gt;Get-LogRecords -VMId "c198749b-72f3-45f2-ab58-29fbf9108488"</c>
    /// <para>This example demonstrates how to get the log records for the specified virtual machine.</para>
    /// </para>
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "LogRecords")]
    public class GetLogRecords : Cmdlet
    {
        /// <summary>
        /// Not referenced anywhere in ProcessRecord.
        /// </summary>
        private static DateTime MinDateTime = new DateTime(1990, 1, 1);

        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public Guid VMId { get; set; }

        /// <summary>
        /// Retrieves every log event recorded for the given VM and writes each one to the pipeline
        /// separately.
        /// </summary>
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            WriteVerbose(String.Format(CultureInfo.InvariantCulture, "Get Log Records for VM with Id: {0}", VMId));

            // Manage Write to Output
            List<VFWEvent> logEvents = RulesManagementAPI.GetLogEvents(VMId);

            WriteVerbose(String.Format(CultureInfo.InvariantCulture, "Log Records retrieved"));
            foreach (VFWEvent logEvent in logEvents) 
                WriteObject(logEvent);
        }
    }
}
