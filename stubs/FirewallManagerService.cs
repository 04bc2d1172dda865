// Stand-in for the firewall manager service (59vFWManager), the server that applies rules and
// settings to the VMs' filter drivers. It records what it is told: a VM's rules as a VFWEvent of
// that VM in events.json, a global settings change as a line of the log, both in the data folder.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.VirtualFirewall.Diagnostic.Logging;

namespace LorreTro.VirtualFirewall.ManagerService
{
    internal static class FirewallManagerService
    {
        public const string EventsFileName = "events.json";

        private const string loggingCategory = "59vFWManager";

        public static void RulesChanged(Guid vmId, int ruleCount)
        {
            List<VFWEvent> events = DataFolder.Read<List<VFWEvent>>(EventsFileName);
            events.Add(new VFWEvent { Time = DateTime.Now, VMId = vmId, Message = string.Format("{0} rule(s) applied", ruleCount) });
            DataFolder.Write(EventsFileName, events);
        }

        public static void GlobalSettingsChanged()
        {
            Logger.Write("Global settings applied", loggingCategory, TraceEventType.Information);
        }
    }
}
