using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management.Automation;
using LorreTro.RulesManagement;

namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
    /// <summary>
    /// <para type="synopsis">
    /// The Set-ConfigParameter cmdlet sets a new value of virtual firewall settings. 
    /// This cmdlet cannot be used to retrieve virtual firewall settings.
    /// </para>
    /// <para type="description">
    /// The Set-ConfigParameter cmdlet sets a new value of virtual firewall settings. 
    /// This cmdlet cannot be used to retrieve virtual firewall settings.
    /// </para>
    /// <para type="example">
    /// <para>Example command:</para>
    /// <c>PS&gt;Set-ConfigParameter "AgentNotificationSlot" "VFW59: Notification"</c>
    /// <para>This example demonstrates how to change Mailslot configuration parameter.</para>
    /// </para>
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "ConfigParameter")]
    public class SetConfigParameter : Cmdlet
    {
        [Parameter(Mandatory = true, Position = 0)]
        [ValidateNotNullOrEmpty]
        public String Name { get; set; }

        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory = true, Position = 1)]
        public String Value { get; set; }

        /// <summary>
        /// ApplyNow defaults to true, so the global-settings notification is sent unless
        /// -ApplyNow:$false is passed.
        /// </summary>
        private Boolean _applyNow = true;
        [Parameter(Mandatory = false)]
        public Boolean ApplyNow
        {
            get { return _applyNow; }
            set { _applyNow = value; }
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            WriteVerbose(String.Format(CultureInfo.InvariantCulture, "Set config parameter \"{0}\" to \"{1}\"", Name, Value));
            Dictionary<String, String> parameters = new Dictionary<String, String>();
            // The dictionary always holds exactly one entry, so each call updates a single
            // parameter.
            parameters.Add(Name, Value);

            RulesManagementAPI.SetServiceParameters(parameters);
            // The notification is sent only after the value is stored, so the change is persisted
            // before it is announced.
            if (ApplyNow) RulesManagementAPI.SendGlobalSettingsChangedNotification();
            WriteVerbose(String.Format(CultureInfo.InvariantCulture, "Config value of parameter \"{0}\" updated", Name));
        }
    }
}
