/*
 * Sends an anti-malware command to one virtual machine, or to a host when only HVId is given, and
 * writes the outcome. RetrieveLog takes a different path from the other commands. It writes the
 * last log record, or a placeholder record when the log is empty. The other commands return a
 * state string, which is parsed into VFAVState and turned into a text message. An empty state ends
 * the cmdlet with a terminating error.
 */
using System;
using System.Linq;
using System.Management.Automation;
using LorreTro.RulesManagement;
using LorreTro.CommonHelpers;
using System.Globalization;
using System.Threading;
using LorreTro.CommonHelpers.CommonData;


namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
	[Cmdlet(VerbsCommon.Push, "AVCommand")]
    public class PushAVCommand : Cmdlet
    {
		#region Parameters

		[Parameter(Mandatory = false),
		ValidateNotNullOrEmpty]
		public Guid VMId { get; set; }
		[Parameter(Mandatory = false),
		ValidateNotNullOrEmpty]
		public Guid HVId { get; set; }

		[Parameter(Mandatory = false)]
		public string[] Settings { get; set; }

		[Parameter(Mandatory = true),
		ValidateSet("Start", "Stop", "Pause", "Resume", "Query", "RetrieveLog", "ScheduleLog")]
		public string Command { get; set; }

		/// <summary>
		/// Callers give the value in seconds, but the getter returns milliseconds. For example, 5
		/// gives 5000, and leaving it unset gives 30000.
		/// </summary>
		[Parameter(Mandatory = false), ValidateNotNullOrEmpty]
		public int Timeout
		{
			get
			{
				if (!_timeout.HasValue)
				{
					return defaultTimeout;
				}
				else
				{
					return _timeout.Value * 1000;
				}
			}
			set
			{
				_timeout = value;
			}
		}
		#endregion

		#region Constants

		/// <summary>
		/// The value is in milliseconds, so it equals a 30 second timeout.
		/// </summary>
		private const int defaultTimeout = 30000;

		#endregion

		#region Fields

		/// <summary>
		/// Being nullable lets the getter tell "not supplied" apart from an explicit value.
		/// </summary>
		private int? _timeout = null;

		#endregion

		protected override void ProcessRecord()
		{
			// One of the two IDs must be set before any API call. ThrowTerminatingError stops the
			// cmdlet here.
			if(VMId == Guid.Empty && HVId == Guid.Empty)
				ThrowTerminatingError(new ErrorRecord(new Exception("VMId or HVId required to process command"), "Process parameters", ErrorCategory.InvalidOperation, null));
			base.ProcessRecord();
			// The comparison ignores case, so "retrievelog" also takes the log path.
			if (string.Compare(Command, "RetrieveLog", true) == 0)
			{
				// VMId wins when both IDs are given, and the same rule applies to the command
				// branch below.
				var log = RulesManagementAPI.GetAVLogRecord(VMId != Guid.Empty ? VMId : HVId);
				if (log != null && log.Count() != 0)
				{
					WriteObject( log.LastOrDefault());
				}
				else
				{
					// The placeholder keeps the output a single AVLogRecord even when the log is
					// empty. Its VMId is the parameter value, which is Guid.Empty when only HVId
					// was given.
					var record = new AVLogRecord();
					record.Time = DateTime.Now;
					record.VMId = VMId;
					record.RecordBody = "Log is empty";
					WriteObject(record);
				}
			}
			else
			{
				string state = string.Empty;
				// The per-VM action is used whenever a VMId is present. The host action is used
				// only when the command targets a host alone.
				if (VMId != Guid.Empty)
				{
					state = RulesManagementAPI.PerformAVAction(VMId, Command, Settings);
				}
				else
				{
					state = RulesManagementAPI.PerformHostAVAction(HVId, Command, Settings);
				}
				// A null or empty state maps to -1, which matches no case, so info keeps the
				// "not running" text.
				RulesManagementAPI.VFAVState parsedstate = !string.IsNullOrEmpty(state) ? (RulesManagementAPI.VFAVState)Enum.Parse(typeof(RulesManagementAPI.VFAVState), state) : (RulesManagementAPI.VFAVState)(-1);
				string info = "Anti-Malware Scan is not running";
				// States other than Scanning and Paused keep the default "not running" text.
				switch (parsedstate)
				{
					case RulesManagementAPI.VFAVState.Scanning:
						info = "Anti-Malware Scan is running.";
						break;

					case RulesManagementAPI.VFAVState.Paused:
						info = "Anti-Malware Scan is paused.";
						break;
				}
				// An empty state is treated as a timeout.
				if (string.IsNullOrEmpty(state))
				{
					WriteVerbose(string.Format(CultureInfo.InvariantCulture, Constant.TimeoutExpiredMessage));
					ThrowTerminatingError(new ErrorRecord(new Exception("State is empty"), Constant.TimeoutExpiredMessage, ErrorCategory.InvalidResult, null));
				}
				else
				{
					WriteVerbose(string.Format(CultureInfo.InvariantCulture, Constant.AVInformationRetrieved));
					WriteObject(info);
				}
			}
		}
	}
}
