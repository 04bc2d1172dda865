/*
 * Keeps the firewall's rules, VM states, schedules, VM settings and service parameters as JSON
 * files in the data folder. Every call reads the whole file through DataFolder.Read, changes it in
 * memory and writes it whole through DataFolder.Write, so a file not yet written starts as an
 * empty collection. Rule changes can also be handed to FirewallManagerService, which records them
 * as events that GetLogEvents reads back. Anti-malware calls are passed straight to
 * AntiMalwareAgent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.CommonHelpers.CommonNames;
using LorreTro.VirtualFirewall.AntiMalware;
using LorreTro.VirtualFirewall.ManagerService;

namespace LorreTro.RulesManagement
{
    /// <summary>
    /// Stores the firewall's rules, states, schedules, VM settings and service parameters in the
    /// data folder, and hands changes on to the manager service and the anti-malware agent.
    /// </summary>
    public static class RulesManagementAPI
    {
        private const string RulesFile = "rules.json";
        private const string StatesFile = "states.json";
        private const string SchedulesFile = "schedules.json";
        private const string VMSettingsFile = "vmsettings.json";
        private const string ParametersFile = "parameters.json";
        /// <summary>
        /// Key under which SetServiceHosts stores the comma-joined host list.
        /// </summary>
        private const string MonitoredHostsParameter = "MonitoredHosts";

        /// <summary>
        /// The scan states that the anti-malware agent reports.
        /// </summary>
        public enum VFAVState
        {
            Stopped,
            Scanning,
            Paused
        }

        #region Rules

        public static Rule AddRule(RuleTypeName type, Guid vmId, Guid ruleId, string name, string description,
            TrafficDirection direction, RuleAction action, ProtocolName protocol, List<Port> localPorts,
            List<Port> remotePorts, List<IPAddressEndpoint> ipAddresses, Collection<Guid> remoteVMs,
            List<MACAddressEndpoint> macAddresses, int priority, bool applyNow)
        {
            List<Rule> rules = DataFolder.Read<List<Rule>>(RulesFile);
            // The duplicate check throws before anything is written, so a refused rule leaves
            // rules.json as it was.
            if (rules.Any(r => r.Id == ruleId))
                throw new ArgumentException(string.Format("A rule with Id {0} already exists.", ruleId), "ruleId");
            Rule rule = new Rule
            {
                Type = type, VMId = vmId, Id = ruleId, Name = name, Description = description,
                Direction = direction, Action = action, Protocol = protocol, LocalPorts = localPorts,
                RemotePorts = remotePorts, IPAddresses = ipAddresses, RemoteVMs = remoteVMs,
                MACAddresses = macAddresses, Priority = priority
            };
            rules.Add(rule);
            // The rule is added to the list first, so the count passed on by SaveRules already
            // includes it.
            SaveRules(rules, vmId, applyNow);
            return rule;
        }

        /// <summary>
        /// Changes the given fields of a rule; null fields and a priority of -1 stay as they are.
        /// </summary>
        public static Rule ChangeRule(Guid ruleId, string name, string description, TrafficDirection? direction,
            RuleAction? action, ProtocolName? protocol, List<Port> localPorts, List<Port> remotePorts,
            List<IPAddressEndpoint> ipAddresses, Collection<Guid> remoteVMs, List<MACAddressEndpoint> macAddresses,
            int priority, bool applyNow)
        {
            List<Rule> rules = DataFolder.Read<List<Rule>>(RulesFile);
            Rule rule = FindRule(rules, ruleId);
            // Each ?? keeps the stored value when the argument is null, so a field cannot be
            // cleared to null here; an empty list, being non-null, does replace the old one.
            rule.Name = name ?? rule.Name;
            rule.Description = description ?? rule.Description;
            rule.Direction = direction ?? rule.Direction;
            rule.Action = action ?? rule.Action;
            rule.Protocol = protocol ?? rule.Protocol;
            rule.LocalPorts = localPorts ?? rule.LocalPorts;
            rule.RemotePorts = remotePorts ?? rule.RemotePorts;
            rule.IPAddresses = ipAddresses ?? rule.IPAddresses;
            rule.RemoteVMs = remoteVMs ?? rule.RemoteVMs;
            rule.MACAddresses = macAddresses ?? rule.MACAddresses;
            if (priority != -1)
                rule.Priority = priority;
            // The rule keeps its own VMId, so the notice goes to the VM the rule already belonged
            // to.
            SaveRules(rules, rule.VMId, applyNow);
            return rule;
        }

        public static void RemoveRule(Guid id, bool applyNow)
        {
            List<Rule> rules = DataFolder.Read<List<Rule>>(RulesFile);
            // FindRule throws before Remove when no rule matches, which leaves the file untouched.
            Rule rule = FindRule(rules, id);
            rules.Remove(rule);
            // rule.VMId is still readable after Remove, and the count sent on covers only that
            // VM's remaining rules.
            SaveRules(rules, rule.VMId, applyNow);
        }

        /// <summary>
        /// Rules of a VM with an id; Guid.Empty in either means any.
        /// </summary>
        public static List<Rule> GetRules(Guid vmId, Guid ruleId)
        {
            // Either id set to Guid.Empty drops that filter: (Empty, Empty) returns every rule,
            // while (vm, Empty) returns all the rules of vm.
            return DataFolder.Read<List<Rule>>(RulesFile)
                .Where(r => (vmId == Guid.Empty || r.VMId == vmId) && (ruleId == Guid.Empty || r.Id == ruleId))
                .ToList();
        }

        private static Rule FindRule(List<Rule> rules, Guid ruleId)
        {
            Rule rule = rules.FirstOrDefault(r => r.Id == ruleId);
            if (rule == null)
                throw new ArgumentException(string.Format("No rule with Id {0}.", ruleId), "ruleId");
            return rule;
        }

        private static void SaveRules(List<Rule> rules, Guid vmId, bool applyNow)
        {
            DataFolder.Write(RulesFile, rules);
            // With applyNow false the file still changes but the manager service is not told; the
            // count is taken from the saved list, e.g. three rules of vmId give RulesChanged(vmId,
            // 3).
            if (applyNow)
                FirewallManagerService.RulesChanged(vmId, rules.Count(r => r.VMId == vmId));
        }

        #endregion

        #region States

        public static void SetState(Guid[] vmIds, bool enable, VMStates state)
        {
            Dictionary<Guid, VMStates> states = DataFolder.Read<Dictionary<Guid, VMStates>>(StatesFile);
            foreach (Guid vmId in vmIds)
            {
                VMStates current;
                // A VM with no entry leaves current at its default, None (0).
                states.TryGetValue(vmId, out current);
                // Enabling ORs the flag in and disabling masks it out, so other flags stay set:
                // with Monitoring|AVCheck (3), disabling Monitoring gives 3 & ~1 = 2.
                states[vmId] = enable ? current | state : current & ~state;
            }
            // The file is written once, after every listed VM has changed; a repeated id just
            // applies the same change twice.
            DataFolder.Write(StatesFile, states);
        }

        public static void SetState(Guid vmId, bool enable, VMStates state)
        {
            SetState(new[] { vmId }, enable, state);
        }

        public static Dictionary<Guid, bool> GetCheckState(Guid vmId, VMStates state)
        {
            return GetVMStates(vmId).ToDictionary(pair => pair.Key, pair => pair.Value.IsChecked(state));
        }

        /// <summary>
        /// The state of a VM, or of every VM that has one for Constant.AllMachinesId.
        /// </summary>
        public static Dictionary<Guid, VMState> GetVMStates(Guid vmId)
        {
            Dictionary<Guid, VMStates> states = DataFolder.Read<Dictionary<Guid, VMStates>>(StatesFile);
            // A single VM gives exactly one entry, with None when nothing is stored; AllMachinesId
            // gives only the VMs that have an entry, which may be none.
            if (vmId != Constant.AllMachinesId)
            {
                VMStates current;
                states.TryGetValue(vmId, out current);
                states = new Dictionary<Guid, VMStates> { { vmId, current } };
            }
            return states.ToDictionary(pair => pair.Key, pair => new VMState { States = pair.Value });
        }

        #endregion

        #region Schedules

        public static void SetSchedule(Schedule schedule)
        {
            List<Schedule> schedules = DataFolder.Read<List<Schedule>>(SchedulesFile);
            // Removing any schedule with the same Id before adding makes this an
            // insert-or-replace, and the schedule moves to the end of the list.
            schedules.RemoveAll(s => s.Id == schedule.Id);
            schedules.Add(schedule);
            DataFolder.Write(SchedulesFile, schedules);
        }

        public static List<Schedule> GetSchedules(Guid id)
        {
            return DataFolder.Read<List<Schedule>>(SchedulesFile)
                .Where(s => id == Constant.AllMachinesId || s.Id == id).ToList();
        }

        public static void RemoveSchedules(Guid id)
        {
            List<Schedule> schedules = DataFolder.Read<List<Schedule>>(SchedulesFile);
            // Guid.Empty matches every schedule, so it clears the file.
            schedules.RemoveAll(s => id == Guid.Empty || s.Id == id);
            DataFolder.Write(SchedulesFile, schedules);
        }

        #endregion

        #region VM settings

        /// <summary>
        /// Changes the given settings of a VM only, and returns all of them.
        /// </summary>
        public static VMSettings SetVMSettings(Guid vmId, int? logRetentionDays, int? logRecordsCount, LogLevel? logLevel)
        {
            Dictionary<Guid, VMSettings> all = GetAllVMSettings();
            VMSettings settings;
            // A VM without settings gets a new entry starting at 0, 0 and LogLevel.None, and only
            // the given values are then filled in.
            if (!all.TryGetValue(vmId, out settings))
                all[vmId] = settings = new VMSettings();
            // E.g. stored (7, 100, Packages) with only logRecordsCount 5 gives (7, 5, Packages).
            settings.LogRetentionDays = logRetentionDays ?? settings.LogRetentionDays;
            settings.LogRecordsCount = logRecordsCount ?? settings.LogRecordsCount;
            settings.LogLevel = logLevel ?? settings.LogLevel;
            DataFolder.Write(VMSettingsFile, all);
            // The returned object is the one written to the file.
            return settings;
        }

        public static VMSettings GetVMSetting(Guid vmId)
        {
            VMSettings settings;
            // An unknown VM gets fresh defaults that are not stored.
            return GetAllVMSettings().TryGetValue(vmId, out settings) ? settings : new VMSettings();
        }

        public static Dictionary<Guid, VMSettings> GetAllVMSettings()
        {
            return DataFolder.Read<Dictionary<Guid, VMSettings>>(VMSettingsFile);
        }

        #endregion

        #region Service

        /// <summary>
        /// The value of a service parameter, or null when it was never set.
        /// </summary>
        public static string GetServiceParameter(string name)
        {
            string value;
            return DataFolder.Read<Dictionary<string, string>>(ParametersFile).TryGetValue(name, out value) ? value : null;
        }

        public static void SetServiceParameters(Dictionary<string, string> parameters)
        {
            Dictionary<string, string> stored = DataFolder.Read<Dictionary<string, string>>(ParametersFile);
            foreach (KeyValuePair<string, string> parameter in parameters)
                stored[parameter.Key] = parameter.Value;
            DataFolder.Write(ParametersFile, stored);
        }

        /// <summary>
        /// Stores the monitored hosts as the comma list of the MonitoredHosts service parameter.
        /// </summary>
        public static void SetServiceHosts(List<string> hosts)
        {
            // Replaces the whole previous list, e.g. hosts "h1" and "h2" are stored as "h1,h2".
            SetServiceParameters(new Dictionary<string, string> { { MonitoredHostsParameter, string.Join(",", hosts) } });
        }

        public static void SendGlobalSettingsChangedNotification()
        {
            FirewallManagerService.GlobalSettingsChanged();
        }

        #endregion

        #region Logs and anti-malware

        /// <summary>
        /// The events that the manager service recorded for a VM, oldest first.
        /// </summary>
        public static List<VFWEvent> GetLogEvents(Guid vmId)
        {
            // Reads the events that FirewallManagerService.RulesChanged appended; OrderBy is
            // stable, so events with equal times keep their stored order.
            return DataFolder.Read<List<VFWEvent>>(FirewallManagerService.EventsFileName)
                .Where(e => e.VMId == vmId).OrderBy(e => e.Time).ToList();
        }

        public static string PerformAVAction(Guid vmId, string command, string[] settings)
        {
            // Sends the VM id, command and settings to the same AntiMalwareAgent.Execute that
            // PerformHostAVAction uses.
            return AntiMalwareAgent.Execute(vmId, command, settings);
        }

        public static string PerformHostAVAction(Guid hvId, string command, string[] settings)
        {
            return AntiMalwareAgent.Execute(hvId, command, settings);
        }

        public static List<AVLogRecord> GetAVLogRecord(Guid id)
        {
            return AntiMalwareAgent.RetrieveLog(id);
        }

        #endregion
    }
}
