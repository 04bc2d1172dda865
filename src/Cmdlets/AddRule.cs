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
    /// <para type="synopsis">
    /// The Add-IP-Rule cmdlet adds an IP Packages rule to the specified virtual machine.
    /// </para>
    /// <para type="synopsis">
    /// The Add-IP-Rule cmdlet adds an IP Packages rule to the specified virtual machine.
    /// </para>
    /// <code></code>
    /// <para type="example">
    /// <para>Example command:</para>
    /// <c>
    /// PS&gt;Add-IP-Rule -VMId 70cbb206-5922-4b99-a644-57f3c6bf6050 -RuleId {44900211-5539-47fe-aa9f-0e4f61ec47b5} -Name "New Rule" -Description "This rule controls everything" -Type:"In" -Action:"Allow" -Protocol:"Any" -ApplyNow
    /// </c>
    /// <para>This example demonstrates how to add the specified IP Packages rule to the specified Virtual Machine.</para>
    /// </para>
    /// <para type="example">
    /// <para>Example command to block traffic:</para>
    /// <c>
    /// PS&gt;Add-IP-Rule -VMId 70cbb206-5922-4b99-a644-57f3c6bf6050 -RuleId {5ecc69b1-70f7-4e4c-9322-f28d81fa4999} -Name "Block from IP" -Description "Ignore all from 192.168.5.1" -Type:"In" -Action:"block" -Protocol:"Any" -IPAddresses:"192.168.5.1" -Priority:5 -ApplyNow
    /// </c>
    /// <para>This example demonstrates how to add a rule to block all traffic from address 192.168.5.1.</para>
    /// </para>
    /// <para type="example">
    /// <para>Example command to allow traffic only for group of virtual machines</para>
    /// <c>
    /// PS&gt;Add-IP-Rule -VMId $VMId -RuleId $RuleId -Name "Allow traffic only for VM-two" -Description "Allow traffic only for VM-two" -Type:"In" -Action:"block" -Protocol:"Any" -RemoteVMs:$RemoteVms -Priority:90 -ApplyNow
    /// </c>
    /// <para>This example demonstrates how to create a rule to allow traffic only for the specified virtual machine.</para>
    /// </para>
    /// <para type="example">
    /// <para>Example command to get all captured ports to IIS</para>
    /// <c>
    /// PS&gt;Add-IP-Rule -VMId $VMId -RuleId $RuleId -Name "Block this port" -Description "Traffic blocking" -Type:"Out" -Action:"block" -Protocol:"Tcp" -LocalPorts:"80,8080" -ApplyNow
    /// </c>
    /// <para>This example demonstrates how to block traffic to the web server (80, 8080 TCP ports).</para>
    /// </para>
    /// <para type="example">
    /// <para>Example command to block the http traffic from the ip address 192.168.5.1</para>
    /// <c>
    /// PS&gt;Add-IP-Rule -VMId $VMId -RuleId $RuleId -Name "Ignore all from 192.168.5.1" -Description "Ignore all from 192.168.5.1" -Type:"In" -Action:"block" -Protocol:"Tcp" -LocalPorts:"80,8080" -IPAddresses:"192.168.5.1" -ApplyNow
    /// </c>
    /// <para>This example demonstrates how to block the http traffic from the ip address 192.168.5.1.</para>
    /// </para>
    /// <para type="example">
    /// <para>Example command to block the remote desktop traffic from the ip addresses range</para>
    /// <c>
    /// PS&gt;Add-IP-Rule –VMId $VMId –RuleId $RuleId –Name "Block the remote desktop from the range" –Description "Traffic blocking" –Type "In" –Action "block" –Protocol "Tcp" –LocalPorts "3389" –IPAddresses "192.168.5.1-192.168.5.255" -ApplyNow
    /// </c>
    /// <para>This example demonstrates how to block the remote desktop traffic from the ip addresses range.</para>
    /// </para>
    /// </summary>
    [Cmdlet(VerbsCommon.Add, @"IP-Rule")]
    [CLSCompliant(false)]
    public class AddRule : Cmdlet
    {
        #region AddRule CMDLET PARAMETERS DECLARATION

        /// <summary>
        /// Starts as an empty collection rather than null, so the rules API receives an empty list
        /// when -RemoteVMs is omitted.
        /// </summary>
        private Collection<Guid> _remoteVMs = new Collection<Guid>();
        private String _ruleName;
        private String _ruleDescription;
        /// <summary>
        /// Direction used when -Type is not given.
        /// </summary>
        private String _ruleType = "In";
        private RuleAction _ruleAction;
        private String _protocol;
        private String _localPorts;
        private String _remotePorts;
        private String _ipAddresses;
        private String _macAddresses;
        /// <summary>
        /// -1 is passed through to the rules API unchanged when -Priority is not given; this cmdlet
        /// assigns it no other meaning.
        /// </summary>
        private Int32 _priority = -1;
        /// <summary>
        /// ApplyNow defaults to true, so a rule is applied immediately unless the caller passes
        /// -ApplyNow:$false.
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
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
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
        /// -Type parameter is used to specify traffic direction to rule object.
        /// Possible values are In/Out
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
        /// -Protocol parameter is used to specify the protocol used by rule object.
        /// Possible values: TCP/UDP/ICMP/ANY
        /// </para>
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public String Protocol
        {
            get { return _protocol; }
            set { _protocol = value; }
        }

        /// <summary>
        /// <para type="description">
        /// -LocalPorts parameter is used to specify the local ports which are used by rule object.
        /// </para>
        /// </summary>
        [Parameter(Mandatory = false)]
        public String LocalPorts
        {
            get { return _localPorts; }
            set { _localPorts = value; }
        }

        /// <summary>
        /// <para type="description">
        /// -RemotePorts parameter is used to specify the remote ports which are used by rule object.
        /// </para>
        /// </summary>
        [Parameter(Mandatory = false)]
        public String RemotePorts
        {
            get { return _remotePorts; }
            set { _remotePorts = value; }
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
        /// -RemoteVMs parameter is used to specify the Ids of the remote virtual machines which are used by rule object.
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
        public SwitchParameter ApplyNow
        {
            get { return _applyNow; }
            set { _applyNow = value; }
        }
        #endregion

        /// <summary>
        /// Builds a packet rule from the bound parameters and writes the returned Rule to the
        /// pipeline.
        /// </summary>
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // Manage Write to Output
            WriteVerbose(String.Format("Adding Rule to VM with Id: {0} {1} {2}", VMId, Type, Name));

            // A Guid parameter cannot be null, so ValidateNotNullOrEmpty does not reject
            // Guid.Empty; this explicit check does.
            if (VMId == Guid.Empty)
                ThrowTerminatingError(new ErrorRecord(new ArgumentException("VMId"), "Invalid Argument", ErrorCategory.InvalidArgument, VMId));

            // Enum.Parse is case-sensitive here and throws if Type or Protocol is not a member
            // name; an omitted Type keeps its default "In".
            Rule rule = RulesManagementAPI.AddRule(
                RuleTypeName.PacketRule,
                VMId,
                RuleId,
                Name,
                Description,
                (TrafficDirection)Enum.Parse(typeof (TrafficDirection), Type),
                Action,
                (ProtocolName)Enum.Parse(typeof(ProtocolName), Protocol),
                Port.ParsePorts(LocalPorts),
                Port.ParsePorts(RemotePorts),
                IPAddressEndpoint.ParseAddresses(IPAddresses),
                RemoteVMs,
                MACAddressEndpoint.ParseMACAddresses(MACAddresses),
                Priority,
                ApplyNow);

            WriteVerbose(String.Format("Rule added to VM with Id: {0} {1} {2}", VMId, Type, Name));
            // The rule returned by the API is emitted so callers can capture it, for example in a
            // variable.
            WriteObject(rule);
        }
    }
}
