using System;
using System.Management.Automation;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.RulesManagement;

namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
    /// <summary>
    /// <para type="synopsis">
    /// The Set-VMSettings cmdlet sets virtual machine settings.
    /// </para>
    /// <para type="description">
    /// The Set-VMSettings cmdlet sets virtual machine settings.
    /// </para>
    /// <para type="example">
    /// <para>Example command to set LogRetentionDays setting:</para>
    /// <c>PS&gt;Set-VMSettings -VMId $VMId -LogRetentionDays $Value -ApplyNow</c>
    /// <para>This example demonstrates how to change LogRetentionDays setting.</para>
    /// </para>
    /// <para type="example">
    /// <para>Example command to set LogRecordsCount setting:</para>
    /// <c>PS&gt;Set-VMSettings -VMId $VMId -LogRecordsCount $Value -ApplyNow</c>
    /// <para>This example demonstrates how to change LogRecordsCount setting.</para>
    /// </para>
    /// <para type="example">
    /// <para>Example command to set LogLevel setting:</para>
    /// <c>PS&gt;Set-VMSettings -VMId $VMId -LogLevel: Packages -ApplyNow</c>
    /// <para>This example demonstrates how to change LogLevel setting.</para>
    /// </para>
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "VMSettings")]
    public class SetVMSettings : Cmdlet
    {
        /// <summary>
        /// Nullable backing fields separate "not supplied" from 0, so the API receives null for any
        /// setting the caller left out.
        /// </summary>
        private Int32? _logRetentionDays = null;
        private Int32? _logRecordsCount = null;
        private LogLevel? _logLevel = null;

        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public Guid VMId { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNullOrEmpty]
        [ValidateRange(0, 1000)]
        public Int32 LogRetentionDays
        {
            // The getter reports 0 when the value was not supplied, but only the nullable field is
            // sent to the API.
            get { return _logRetentionDays ?? default(Int32); }
            set { _logRetentionDays = value; }
        }

        [Parameter(Mandatory = false)]
        [ValidateRange(0, 10000)]
        public Int32 LogRecordsCount
        {
            get { return _logRecordsCount ?? default(Int32); }
            set { _logRecordsCount = value; }
        }

        [Parameter(Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public LogLevel  LogLevel
        {
            get { return _logLevel ?? default(LogLevel); }
            set { _logLevel = value; }
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            WriteVerbose(String.Format("Set VM settings for VM: {0}", VMId));
            
            // ValidateNotNullOrEmpty does not reject Guid.Empty, so it is checked explicitly.
            if (VMId == Guid.Empty)
                ThrowTerminatingError(new ErrorRecord(new ArgumentException("VMId"), "Invalid Argument", ErrorCategory.InvalidArgument, VMId));
            
            // The settings object returned by the API is used only for the verbose message and is
            // not written to the pipeline.
            VMSettings vmSettings = RulesManagementAPI.SetVMSettings(VMId, _logRetentionDays, _logRecordsCount, _logLevel);
            WriteVerbose(String.Format("VM settings for VM {0}: LogRetentionDays: {1}, LogRecordsCount: {2}, LogLevel: {3}", VMId, vmSettings.LogRetentionDays, vmSettings.LogRecordsCount, vmSettings.LogLevel));
        }
    }
}
