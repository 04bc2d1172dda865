/*
 * Replaces the service's monitored host list with the one supplied, then sends a global settings
 * changed notification. The notification comes after the update so it reflects the new list. An
 * omitted parameter sends an empty list.
 */
using System.Collections.Generic;
using System.Management.Automation;
using LorreTro.RulesManagement;
using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonData;

namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
	[Cmdlet(VerbsCommon.Set, "MonitoredHosts")]
	public class SetMonitoredHosts:Cmdlet
	{
		[Parameter]
		public List<string> MonitoredHosts
		{
			get
			{
				return monitoredHosts;
			}
			set
			{
				monitoredHosts = value;
			}
		}
		protected override void ProcessRecord()
		{
			base.ProcessRecord();
			RulesManagementAPI.SetServiceHosts(monitoredHosts);
			RulesManagementAPI.SendGlobalSettingsChangedNotification();
		}

		private List<string> monitoredHosts = new List<string>();
	}
}
