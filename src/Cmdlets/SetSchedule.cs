using System;
using System.Management.Automation;
using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.RulesManagement;

namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
    /// <summary>
    /// <para type="synopsis">
    /// The Set-Schedule cmdlet sets schedules. 
    /// The schedule can be passed as an object or as packed XML.
    /// </para>
    /// <para type="description">
    /// The Set-Schedule cmdlet sets schedules. 
    /// The schedule can be passed as an object or as packed XML.
    /// </para>
    /// <para type="example">
    /// <para>Example command:</para>
    /// <c>PS&gt;Set-Schedule -Schedule $Schedule</c>
    /// <para>This example demonstrates how to set a schedule.</para>
    /// </para>
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "Schedule")]
    public class SetSchedule : Cmdlet
    {
        /// <summary>
        /// Can also be filled indirectly by setting XmlSchedule.
        /// </summary>
        [Parameter(Mandatory=false)]
        public Schedule Schedule{ get; set; }

        public String _XmlSchedule = null;
        [Parameter(Mandatory = false)]
        public String XmlSchedule
        {
            get
            {
                return _XmlSchedule;
            }
            set
            {
                _XmlSchedule = value;
                // Setting XmlSchedule immediately replaces Schedule with the unpacked value, so
                // the XML form wins when it is bound after -Schedule.
                Schedule = Schedule.Unpack(value);
            }
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            // At least one of the two parameters must be supplied.
            if (Schedule == null)
                ThrowTerminatingError(new ErrorRecord(new ArgumentException("Schedule"), "Invalid Argument", ErrorCategory.InvalidArgument, null));
            WriteVerbose(String.Format("Set schedule with name: {0}", Schedule.Name));
            RulesManagementAPI.SetSchedule(Schedule);
            WriteVerbose(String.Format("Set schedule with name: {0} completed", Schedule.Name));
        }
    }
}
