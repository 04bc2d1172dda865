/*
 * Adds one broadcast or IP rule to a virtual machine and writes the created Rule to the pipeline.
 * It follows the ARP rule flow but also takes a mandatory Protocol and optional local and remote
 * port strings. ProcessRecord rejects an empty VMId, converts Type and Protocol to their enums,
 * parses ports and addresses, and passes it all to RulesManagementAPI.AddRule.
 */
using System;
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.ServiceProcess;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.CommonHelpers.CommonNames;
using LorreTro.RulesManagement;

namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
	/// <summary>
	/// Add-BroadcastIP-Rule cmdlet adds new Broadcast or IP Rule
	/// </summary>
	[System.CLSCompliant(false)]
	[CmdletAttribute(VerbsCommon.Add, "BroadcastIP-Rule")]
	public class AddBroadcastIPRule : Cmdlet
	{
		private string _ruleName;
		private string _ruleDescription;
		/// <summary>
		/// Direction used when -Type is not given.
		/// </summary>
		private string _ruleType = "In";
		private RuleAction _ruleAction;
		private string _protocol;
		private string _localPorts;
		private string _remotePorts;
		private string _ipAddresses;
		private string _macAddresses;
		/// <summary>
		/// Default used when -Priority is not given; -1 goes to AddRule unchanged and is not
		/// interpreted here.
		/// </summary>
		private int _priority = -1;
		/// <summary>
		/// ApplyNow defaults to true, so the rule is applied unless -ApplyNow $false is passed.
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
		/// Rule Name (Parameter Attribute)
		/// </summary>
		[Parameter(Mandatory = true)]
		[ValidateNotNullOrEmpty()]
		public String Name
		{
			get { return _ruleName; }
			set { _ruleName = value; }
		}

		/// <summary>
		/// Rule Description (Parameter Attribute)
		/// </summary>
		[Parameter(Mandatory = false)]
		public String Description
		{
			get { return _ruleDescription; }
			set { _ruleDescription = value; }
		}

		/// <summary>
		/// Rule Type (Parameter Attribute)
		/// </summary>
		[Parameter(Mandatory = false)]
		public String Type
		{
			// Type must hold a TrafficDirection member name; ProcessRecord converts it with a
			// case-sensitive Enum.Parse, which throws on any other text.
			get { return _ruleType; }
			set { _ruleType = value; }
		}

		/// <summary>
		/// Rule Action (Parameter Attribute)
		/// </summary>
		[Parameter(Mandatory = true)]
		[ValidateSet("Allow", "Block", IgnoreCase = true)]
		public RuleAction Action
		{
			get { return _ruleAction; }
			set { _ruleAction = value; }
		}

		/// <summary>
		/// Rule Protocol (Parameter Attribute)
		/// </summary>
		[ValidateNotNullOrEmpty()]
		[Parameter(Mandatory = true)]
		public String Protocol
		{
			// Protocol must match a ProtocolName member name exactly; ProcessRecord converts it
			// with Enum.Parse, which is case-sensitive in this overload.
			get { return _protocol; }
			set { _protocol = value; }
		}

		/// <summary>
		/// Rule Local Ports (Parameter Attribute)
		/// </summary>
		[Parameter(Mandatory = false)]
		public String LocalPorts
		{
			// Both port strings are parsed by Port.ParsePorts in ProcessRecord; an omitted value
			// reaches that parser as null.
			get { return _localPorts; }
			set { _localPorts = value; }
		}

		/// <summary>
		/// Rule Remote Ports (Parameter Attribute)
		/// </summary>
		[Parameter(Mandatory = false)]
		public String RemotePorts
		{
			get { return _remotePorts; }
			set { _remotePorts = value; }
		}

		/// <summary>
		/// Rule IP Addresses (Paramter Attribute)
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
			// omitted, so AddRule never gets null by default.
			get { return _remoteVMs; }
			set { _remoteVMs = value; }
		}

		/// <summary>
		/// Rule MAC Addresses (Parameter Attribute)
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
		/// Rule Apply Now flag (Parameter Attribute)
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

			// Guid.Empty passes ValidateNotNullOrEmpty on a Guid, so it is rejected here;
			// ThrowTerminatingError stops the cmdlet before AddRule.
			if (VMId == Guid.Empty)
			{
				ThrowTerminatingError(new ErrorRecord(new ArgumentException("VMId"), "Invalid Argument", ErrorCategory.InvalidArgument, VMId));
			}

			// Port and address lists are parsed while the arguments are evaluated, so a parse
			// failure throws before AddRule runs and this call creates no rule.
			Rule rule = RulesManagementAPI.AddRule
				(
				RuleTypeName.BroadcastIP,
				VMId,
				RuleId,
				Name,
				Description,
				(TrafficDirection)Enum.Parse(typeof(TrafficDirection), Type),
				Action,
				(ProtocolName)Enum.Parse(typeof(ProtocolName), Protocol),
				Port.ParsePorts(LocalPorts),
				Port.ParsePorts(RemotePorts),
				IPAddressEndpoint.ParseAddresses(IPAddresses),
                RemoteVMs,
				MACAddressEndpoint.ParseMACAddresses(MACAddresses),
				Priority,
				ApplyNow
				);

			WriteVerbose(String.Format("Rule added to VM with Id: {0} {1} {2}", VMId, Type, Name));
			// Writes the Rule returned by AddRule for further piping.
			WriteObject(rule);
		}
	}
}
