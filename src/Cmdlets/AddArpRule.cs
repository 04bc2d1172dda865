/*
 * Adds one ARP rule to a virtual machine from PowerShell and writes the created Rule to the
 * pipeline. The parameter properties hold the raw values. ProcessRecord rejects an empty VMId,
 * converts Type to a TrafficDirection and parses the IP and MAC address strings. It then passes
 * everything to RulesManagementAPI.AddRule, with protocol None and no ports. Type, Priority and
 * ApplyNow keep their field defaults ("In", -1 and true) when the caller omits them.
 */
using System;
using System.Collections.ObjectModel;
using System.Management.Automation;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.CommonHelpers.CommonNames;
using LorreTro.RulesManagement;

namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
    /// <summary>
    /// Add-ARP-Rule cmdlet adds new Arp Rule
    /// </summary>
    [System.CLSCompliant(false)]
    [CmdletAttribute(VerbsCommon.Add, "ARP-Rule")]
    public class AddArpRule : Cmdlet
    {
        private string _ruleName;
        private string _ruleDescription;
        /// <summary>
        /// Direction used when -Type is not given.
        /// </summary>
        private string _ruleType = "In";
        private RuleAction _ruleAction;
        private string _ipAddresses;
        private string _macAddresses;
        /// <summary>
        /// Default used when -Priority is not given; the value -1 goes to AddRule unchanged, and
        /// this cmdlet does not interpret it.
        /// </summary>
        private int _priority = -1;
        /// <summary>
        /// ApplyNow defaults to true here, so the rule is sent with the apply flag set unless the
        /// caller passes -ApplyNow $false.
        /// </summary>
        private bool _applyNow = true;

        /// <summary>
        /// VM Id (Parameter Attribute)
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty()]
        public Guid VMId { get; set; }
        /// <summary>
        /// Rule Id (Parameter Attribute)
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty()]
        public Guid RuleId { get; set; }
        /// <summary>
        /// Rule name (Parameter Attribute)
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty()]
        public String Name
        {
            get { return _ruleName; }
            set { _ruleName = value; }
        }
        /// <summary>
        /// Rule description (Parameter Attribute)
        /// </summary>
        [Parameter(Mandatory = false)]
        public String Description
        {
            get { return _ruleDescription; }
            set { _ruleDescription = value; }
        }
        /// <summary>
        /// Rule type (Parameter Attribute)
        /// </summary>
        [Parameter(Mandatory = false)]
        public String Type
        {
            // Type must hold a TrafficDirection member name; ProcessRecord converts it with
            // Enum.Parse, which is case-sensitive in this overload and throws on any other text.
            get { return _ruleType; }
            set { _ruleType = value; }
        }
        /// <summary>
        /// Rule action (Parameter Attribute)
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateSet("Allow", "Block", IgnoreCase = true)]
        public RuleAction Action
        {
            get { return _ruleAction; }
            set { _ruleAction = value; }
        }
        /// <summary>
        /// Rule IP addresses (Parameter Attribute)
        /// </summary>
        [Parameter(Mandatory = false)]
        public String IPAddresses
        {
            get { return _ipAddresses; }
            set { _ipAddresses = value; }
        }
        /// <summary>
        /// Rule remote VMs (Parameter Attribute)
        /// </summary>
        [Parameter(Mandatory = false)]
        public Collection<Guid> RemoteVMs
        {
            // Returns the empty collection from the _remoteVMs initializer when -RemoteVMs is
            // omitted, so AddRule receives an empty collection rather than null.
            get { return _remoteVMs; }
            set { _remoteVMs = value; }
        }
        /// <summary>
        /// Rule MAC addresses (Parameter Attribute)
        /// </summary>
        [Parameter(Mandatory = false)]
        public String MACAddresses
        {
            get { return _macAddresses; }
            set { _macAddresses = value; }
        }
        /// <summary>
        /// Rule priority (Parameter Attribute)
        /// </summary>
        [Parameter(Mandatory = false)]
        public Int32 Priority
        {
            get { return _priority; }
            set { _priority = value; }
        }
        /// <summary>
        /// Rule ApplyNow flag (Parameter Attribute)
        /// </summary>
        [Parameter(Mandatory = false)]
        public Boolean ApplyNow
        {
            get { return _applyNow; }
            set { _applyNow = value; }
        }

        // rule remote VMs
        private Collection<Guid> _remoteVMs = new Collection<Guid>();

        /// <summary>
        /// ProcessRecord override
        /// </summary>
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            WriteVerbose(String.Format("Adding Rule to VM with Id: {0} {1} {2}", VMId, Type, Name));

            // ValidateNotNullOrEmpty does not reject Guid.Empty on a Guid value, so the id is
            // checked here; ThrowTerminatingError stops the cmdlet before AddRule is called.
            if (VMId == Guid.Empty)
            {
                ThrowTerminatingError(new ErrorRecord(new ArgumentException("VMId"), "Invalid Argument", ErrorCategory.InvalidArgument, VMId));
            }

            // ARP rules carry no protocol or ports, so ProtocolName.None and two null port lists
            // are passed. The address strings are parsed while the arguments are evaluated, so
            // malformed text fails in those parsers before AddRule runs.
            Rule rule = RulesManagementAPI.AddRule
                (
                RuleTypeName.Arp,
                VMId,
                RuleId,
                Name,
                Description,
                (TrafficDirection)Enum.Parse(typeof(TrafficDirection), Type),
                Action,
                ProtocolName.None,
                null,
                null,
                IPAddressEndpoint.ParseAddresses(IPAddresses),
                RemoteVMs,
                MACAddressEndpoint.ParseMACAddresses(MACAddresses),
                Priority,
                ApplyNow
                );

            WriteVerbose(String.Format("Rule added to VM with Id: {0} {1} {2}", VMId, Type, Name));
            // Writes the Rule returned by AddRule so the caller can pipe it onward.
            WriteObject(rule);
        }
    }

}
