using System;
using System.Management.Automation;
using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.CommonHelpers.CommonNames;
using LorreTro.RulesManagement;
using System.Collections.ObjectModel;

namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
	[CLSCompliant(false)]
	[Cmdlet(VerbsCommon.Add, "BroadcastIP-Rule")]
	public class AddBroadcastIPRule : Cmdlet
	{
		[Parameter(Mandatory = true),
		ValidateNotNullOrEmpty]
		public Guid VMId { get; set; }

		[Parameter(Mandatory = true),
		ValidateNotNullOrEmpty]
		public Guid RuleId { get; set; }

		[Parameter(Mandatory = true),
		ValidateNotNullOrEmpty]
		public string Name
		{
			get { return _ruleName; }
			set { _ruleName = value; }
		}

		[Parameter(Mandatory = false)]
		public string Description
		{
			get { return _ruleDescription; }
			set { _ruleDescription = value; }
		}

		[Parameter(Mandatory = false)]
		public string Type
		{
			get { return _ruleType; }
			set { _ruleType = value; }
		}

		[Parameter(Mandatory = true),
		ValidateSet("Allow", "Block", IgnoreCase = true)]
		public RuleAction Action
		{
			get { return _ruleAction; }
			set { _ruleAction = value; }
		}

		[Parameter(Mandatory = true),
		ValidateNotNullOrEmpty]
		public string Protocol
		{
			get { return _protocol; }
			set { _protocol = value; }
		}

		[Parameter(Mandatory = false)]
		public string LocalPorts
		{
			get { return _localPorts; }
			set { _localPorts = value; }
		}

		[Parameter(Mandatory = false)]
		public string RemotePorts
		{
			get { return _remotePorts; }
			set { _remotePorts = value; }
		}

		[Parameter(Mandatory = false)]
		public string IPAddresses
		{
			get { return _ipAddresses; }
			set { _ipAddresses = value; }
		}

		[Parameter(Mandatory = false)]
		public Collection<Guid> RemoteVMs
		{
			get { return _remoteVMs; }
			set { _remoteVMs = value; }
		}

		[Parameter(Mandatory = false)]
		public string MACAddresses
		{
			get { return _macAddresses; }
			set { _macAddresses = value; }
		}

		[Parameter(Mandatory = false)]
		public int Priority
		{
			get { return _priority; }
			set { _priority = value; }
		}

		[Parameter(Mandatory = false)]
		public bool ApplyNow
		{
			get { return _applyNow; }
			set { _applyNow = value; }
		}

		private string _ruleName;
		private string _ruleDescription;
		private string _ruleType;
		private RuleAction _ruleAction;
		private string _protocol;
		private string _localPorts;
		private string _remotePorts;
		private string _ipAddresses;
		/// <summary>
		/// Starts as an empty collection so AddRule receives no remote VMs rather than null when
		/// -RemoteVMs is omitted.
		/// </summary>
		private Collection<Guid> _remoteVMs = new Collection<Guid>();
		private string _macAddresses;
		private int _priority = -1;
		/// <summary>
		/// Rules are applied immediately unless -ApplyNow $false is passed.
		/// </summary>
		private bool _applyNow = true;

		protected override void ProcessRecord()
		{
			base.ProcessRecord();

			WriteVerbose(string.Format("Adding Rule to VM with Id: {0} {1} {2}", VMId, Type, Name));

			if (VMId == Guid.Empty)
                ThrowTerminatingError(new ErrorRecord(new ArgumentException("VMId"), "Invalid Argument", ErrorCategory.InvalidArgument, VMId));

			// Type is optional but parsed unconditionally, so omitting it makes Enum.Parse throw
			// on null. The parse helpers are called even when their strings are null.
			Rule rule = RulesManagementAPI.AddRule(RuleTypeName.BroadcastIP, VMId, RuleId, Name, Description,
				(TrafficDirection)Enum.Parse(typeof(TrafficDirection), Type), Action, (ProtocolName)Enum.Parse(typeof(ProtocolName), Protocol),
				Port.ParsePorts(LocalPorts), Port.ParsePorts(RemotePorts), IPAddressEndpoint.ParseAddresses(IPAddresses), RemoteVMs, MACAddressEndpoint.ParseMACAddresses(MACAddresses), Priority, ApplyNow);

			WriteVerbose(string.Format("Rule added to VM with Id: {0} {1} {2}", VMId, Type, Name));

			WriteObject(rule);
		}
    }
}
