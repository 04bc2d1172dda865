using System;
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Runtime.InteropServices;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.CommonHelpers.CommonNames;
using LorreTro.RulesManagement;

namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
    /// <summary>
    /// Same shape as Add-IP-Rule, but for address-resolution rules, which carry no protocol or
    /// ports.
    /// </summary>
    [CLSCompliant(false)]
    [Cmdlet(VerbsCommon.Add, @"ARP-Rule")]
    public class AddArpRule: Cmdlet
    {
        #region AddRule CMDLET PARAMETERS DECLARATION

        private Collection<Guid> _remoteVMs = new Collection<Guid>();
        private String _ruleName;
        private String _ruleDescription;
        private String _ruleType;
        private RuleAction _ruleAction;
        private String _ipAddresses;
        private String _macAddresses;
        /// <summary>
        /// -1 is passed through unchanged when -Priority is not given, as in Add-IP-Rule.
        /// </summary>
        private Int32 _priority = -1;
        /// <summary>
        /// ApplyNow defaults to true, so the rule is applied immediately unless -ApplyNow:$false is
        /// passed.
        /// </summary>
        private Boolean _applyNow = true;

        /// <summary>
        /// <para type="description">
        /// -VMId parameter is used to specify a virtual machine Id.
        /// </para>
        /// </summary>
        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory = true)]
        public Guid VMId { get; set; }

        /// <summary>
        /// <para type="description">
        /// -RuleId parameter is used to specify rule's Id.
        /// </para>
        /// </summary>
        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory = true)]
        public Guid RuleId { get; set; }

        /// <summary>
        /// <para type="description">
        /// -Name parameter is used to specify an name for virtual firewall rule.
        /// </para>
        /// </summary>
        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory = true)]
        public String Name
        {
            get { return _ruleName; }
            set { _ruleName = value; }
        }

        /// <summary>
        /// <para type="description">
        /// -Description parameter is used to specify a description for virtual firewall rule.
        /// </para>
        /// </summary>
        [Parameter(Mandatory = false)]
        public String Description
        {
            get { return _ruleDescription; }
            set { _ruleDescription = value; }
        }

        /// <summary>
        /// <para type="description">
        /// -Type parameter is used to specify traffic direction for a rule.
        /// Possible values are In/Out.
        /// </para>
        /// </summary>
        [Parameter(Mandatory = false)]
        public String Type
        {
            get { return _ruleType; }
            set { _ruleType = value; }
        }

        /// <summary>
        /// <para type="description">
        /// -Action parameter is used to specify an action type for rule.
        /// Possible values: Allow/Block
        /// </para>
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateSet("Allow", "Block", IgnoreCase = true)]
        public RuleAction Action
        {
            get { return _ruleAction; }
            set { _ruleAction = value; }
        }

        /// <summary>
        /// <para type="description">
        /// -IPAddresses parameter is used to specify the Ip address list which are used by rule object.
        /// </para>
        /// </summary>
        [Parameter(Mandatory = false)]
        public String IPAddresses
        {
            get { return _ipAddresses; }
            set { _ipAddresses = value; }
        }

        /// <summary>
        /// <para type="description">
        /// -RemoteVMs parameter is used to specify the VMs remote Ids.
        /// </para>
        /// </summary>
        [Parameter(Mandatory = false)]
        public Collection<Guid> RemoteVMs
        {
            get { return _remoteVMs; }
            set { _remoteVMs = value; }
        }

        /// <summary>
        /// <para type="description">
        /// -MACAddresses parameter is used to specify the MAC address list which need to be blocked
        /// </para>
        /// </summary>
        [Parameter(Mandatory = false)]
        public String MACAddresses
        {
            get { return _macAddresses; }
            set { _macAddresses = value; }
        }

        [Parameter(Mandatory = false)]
        public Int32 Priority
        {
            get { return _priority; }
            set { _priority = value; }
        }

        [Parameter(Mandatory = false)]
        public Boolean ApplyNow
        {
            get { return _applyNow; }
            set { _applyNow = value; }
        }
        #endregion

        /// <summary>
        /// Validates the VM id, adds the ARP rule and writes the returned Rule to the pipeline.
        /// </summary>
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // Manage Write to Output
            WriteVerbose(String.Format("Adding Rule to VM with Id: {0} {1} {2}", VMId, Type, Name));
            // ValidateNotNullOrEmpty does not reject Guid.Empty, so it is checked explicitly.
            if (VMId == Guid.Empty)
                ThrowTerminatingError(new ErrorRecord(new ArgumentException("VMId"), "Invalid Argument", ErrorCategory.InvalidArgument, VMId));

            // Enum.Parse throws when the optional Type is omitted or does not exactly match a
            // TrafficDirection name.
            Rule rule = RulesManagementAPI.AddRule(
                RuleTypeName.ArpRule,
                VMId,
                RuleId,
                Name,
                Description,
                (TrafficDirection)Enum.Parse(typeof (TrafficDirection), Type),
                Action,
                ProtocolName.Unknown,
                null,
                null,
                IPAddressEndpoint.ParseAddresses(IPAddresses),
                RemoteVMs,
                MACAddressEndpoint.ParseMACAddresses(MACAddresses),
                Priority,
                ApplyNow);

            WriteVerbose(String.Format("Rule added to VM with Id: {0} {1} {2}", VMId, Type, Name));
            WriteObject(rule);
        }
    }
}
