/*
 * Holds one firewall rule as RulesManagementAPI keeps it, serialized as JSON into rules.json and
 * returned by its rule methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LorreTro.CommonHelpers.CommonNames;

namespace LorreTro.CommonHelpers.CommonData
{
    /// <summary>
    /// One firewall rule of a virtual machine, as RulesManagementAPI stores it.
    /// </summary>
    public class Rule
    {
        /// <summary>
        /// Key of the rule: AddRule refuses a second rule with the same Id, and ChangeRule and
        /// RemoveRule find the rule by it.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// ChangeRule never alters this, and SaveRules counts the rules of this VM when it notifies
        /// the manager service.
        /// </summary>
        public Guid VMId { get; set; }

        public RuleTypeName Type { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public TrafficDirection Direction { get; set; }

        public RuleAction Action { get; set; }

        public ProtocolName Protocol { get; set; }

        public List<Port> LocalPorts { get; set; }

        public List<Port> RemotePorts { get; set; }

        public List<IPAddressEndpoint> IPAddresses { get; set; }

        public Collection<Guid> RemoteVMs { get; set; }

        public List<MACAddressEndpoint> MACAddresses { get; set; }

        /// <summary>
        /// ChangeRule reads -1 as "keep the old value", so a priority of -1 can be set only through
        /// AddRule.
        /// </summary>
        public int Priority { get; set; }
    }
}
