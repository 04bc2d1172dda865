/*
 * Writes the log retention days, log level and log record count for one virtual machine or for all
 * of them. An omitted VMId stays at Guid.Empty. That value selects GetAllVMSettings, which writes
 * one object per returned entry. Any other ID selects GetVMSetting for that machine alone. Both
 * paths write objects with the same four properties, so callers get the same shape either way.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using LorreTro.CommonHelpers;
using LorreTro.RulesManagement;
using LorreTro.CommonHelpers.CommonData;


namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
	[Cmdlet(VerbsCommon.Get, "VMSettings")]
	public class GetVMSettings : Cmdlet
	{

		#region Parameters

		[Parameter(Mandatory = false),
		ValidateNotNullOrEmpty]
		public Guid VMId
		{
			get
			{
				return _vmId;
			}
			set
			{
				_vmId = value;
			}
		}

		#endregion

		#region Cmdlet Overrides

		protected override void ProcessRecord()
		{
			base.ProcessRecord();

			if (VMId != Guid.Empty)
			{
				WriteVerbose(string.Format("Get VM settings for VM: {0}", _vmId));
			}
			else
			{
				WriteVerbose("Get VM settings for all VMs");
			}

			// Guid.Empty is the "all machines" marker here, unlike Get-States, which uses
			// Constant.AllMachinesId.
			if (VMId == Guid.Empty)
			{
				Dictionary<Guid, VMSettings> vmsettings = RulesManagementAPI.GetAllVMSettings();

				foreach (KeyValuePair<Guid, VMSettings> settings in vmsettings)
				{
					WriteObject(new
					{
						VMId = settings.Key,
						VMRetentionDays = settings.Value.LogRetentionDays,
						ActiveLogLevel = settings.Value.LogLevel,
						NumberOfRecords = settings.Value.LogRecordsCount
					});
				}
			}
			else
			{
				// The single-VM path writes exactly one object, taking its VMId from the parameter
				// rather than from the returned settings.
				VMSettings settings = RulesManagementAPI.GetVMSetting(VMId);

				WriteObject(new
				{
					VMId = _vmId,
					VMRetentionDays = settings.LogRetentionDays,
					ActiveLogLevel = settings.LogLevel,
					NumberOfRecords = settings.LogRecordsCount
				});
			}
		}

		#endregion

		#region Fields

		/// <summary>
		/// Guid.Empty is both the default and the value that selects every VM.
		/// </summary>
		private Guid _vmId = Guid.Empty;

		#endregion
	}
}
