/*
 * Changes an existing firewall rule by ID and writes the updated Rule. Optional parameters are
 * kept in private fields, which stay null unless supplied, while Priority defaults to -1. In
 * ProcessRecord, the direction and protocol strings are parsed into enums, and port, IP and MAC
 * strings go through their Parse helpers only when supplied. Everything then goes to ChangeRule in
 * one call. An empty Id passes parameter binding, so the code checks it and stops with a
 * terminating error.
 */
using System;
using System.Management.Automation;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.RulesManagement;
using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonNames;
using System.Collections.ObjectModel;


namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
	[Cmdlet(VerbsCommon.Set, "Rule")]
	[CLSCompliant(false)]
	public class SetRule : Cmdlet
	{
		[Parameter(Mandatory = true),
		ValidateNotNullOrEmpty]
		public Guid Id { get; set; }

		[Parameter(Mandatory = false),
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

		/// <summary>
		/// The property is write-only. The text is kept raw and parsed into TrafficDirection only
		/// in ProcessRecord.
		/// </summary>
		[Parameter(Mandatory = false)]
		public string Type
		{
			set { _ruleType = value; }
		}

		[Parameter(Mandatory = false)]
		[ValidateSet("Allow", "Block", IgnoreCase = true)]
		public RuleAction Action
		{
			set { _ruleAction = value; }
		}

		[Parameter(Mandatory = false)]
		[ValidateNotNullOrEmpty]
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
		public string MACAddresses
		{
			get { return _macAddresses; }
			set { _macAddresses = value; }
		}

		[Parameter(Mandatory = false)]
		public Collection<Guid> RemoteVMs
		{
			get { return _remoteVMs; }
			set { _remoteVMs = value; }
		}

		[Parameter(Mandatory = false)]
		public int Priority
		{
			get { return _priority; }
			set { _priority = value; }
		}

		[Parameter(Mandatory = false)]
		public Boolean ApplyNow { get; set; }


		private string _ruleName;
		private string _ruleDescription;
		private string _ruleType;
		/// <summary>
		/// The field is nullable so that an omitted Action reaches ChangeRule as null rather than
		/// as the enum's default value.
		/// </summary>
		private RuleAction? _ruleAction;
		private string _protocol;
		private string _localPorts;
		private string _remotePorts;
		private string _ipAddresses;
		private Collection<Guid> _remoteVMs;
		private string _macAddresses;
		/// <summary>
		/// Priority has no nullable field, so -1 is passed to ChangeRule when the parameter is not
		/// given.
		/// </summary>
		private int _priority = -1;

		protected override void BeginProcessing()
		{
			base.BeginProcessing();
		}

		protected override void ProcessRecord()
		{
			base.ProcessRecord();

			WriteVerbose(string.Format("Changing Rule {0}", Id));

			// Mandatory binding accepts Guid.Empty, so this explicit check rejects it before any
			// parsing or API call.
			if (Id == Guid.Empty)
				ThrowTerminatingError(new ErrorRecord(new ArgumentException("Id"), "Invalid Argument", ErrorCategory.InvalidArgument, Id));

			// Enum.Parse without ignoreCase is case-sensitive and throws on an unknown name. A bad
			// Type or Protocol therefore fails here, and ChangeRule is never called.
			TrafficDirection? ruleDirection = (_ruleType == null) ? null : (TrafficDirection?)Enum.Parse(typeof(TrafficDirection), _ruleType);
			ProtocolName? protocol = (_protocol == null) ? null : (ProtocolName?)Enum.Parse(typeof(ProtocolName), Protocol);
			// Each list parameter is parsed only when given, so an omitted one reaches ChangeRule
			// as null. RemoteVMs is passed as the collection itself.
			Rule rule = RulesManagementAPI.ChangeRule(Id, Name, Description, ruleDirection, _ruleAction, protocol,
				LocalPorts != null ? Port.ParsePorts(LocalPorts) : null, RemotePorts != null ? Port.ParsePorts(RemotePorts) : null, IPAddresses != null ? IPAddressEndpoint.ParseAddresses(IPAddresses) : null, RemoteVMs, MACAddresses != null ? MACAddressEndpoint.ParseMACAddresses(MACAddresses) : null, Priority, ApplyNow);

			WriteVerbose(string.Format("Rule {0} changed", Id));

			WriteObject(rule);
		}
	}
}
