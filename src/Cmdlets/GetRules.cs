/*
 * Retrieves rules from RulesManagementAPI.GetRules, filtered by an optional VM id and an optional
 * list of rule ids, and writes each rule to the pipeline. With rule ids, it makes one call per id,
 * each paired with VMId, which stays Guid.Empty when omitted. Without them, it makes a single call
 * with Guid.Empty as the rule id. Results are collected in one list and written only after every
 * call returns.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.ServiceProcess;
using LorreTro.RulesManagement;

namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
	/// <summary>
	/// Get-Rules cmdlet retrieves the Rules for a provided virtual machine
	/// </summary>
	[CmdletAttribute(VerbsCommon.Get, "Rules")]
	public class GetRules : Cmdlet
	{
		private Guid _vmId = Guid.Empty;
		private Guid[] _ids;

		/// <summary>
		/// Rules IDs (Parameter Attribute)
		/// </summary>
		[ValidateNotNullOrEmpty()]
		[Parameter(Mandatory = false)]
		public Guid[] Id
		{
			get { return _ids; }
			set { _ids = value; }
		}

		/// <summary>
		/// VM Id (Parameter Attribute)
		/// </summary>
		[Parameter(Mandatory = false)]
		[ValidateNotNullOrEmpty()]
		public Guid VMId
		{
			get { return _vmId; }
			set { _vmId = value; }
		}

		/// <summary>
		/// ProcessRecord override
		/// </summary>
		protected override void ProcessRecord()
		{
			base.ProcessRecord();

			// Builds a comma-separated id list used only in verbose text; for ids a and b it
			// becomes "a, b".
			string ruleIds = string.Empty;
			if (Id != null)
			{
				foreach (var ruleId in Id)
				{
					if (ruleIds.Length > 0)
						ruleIds += ", ";

					ruleIds += ruleId.ToString();
				}
			}

			// Picks the verbose message from the combinations of VMId and Id being set.
			if (VMId == Guid.Empty && Id == null)
				WriteVerbose(string.Format("Get all Rules"));
			else if (VMId != Guid.Empty)
			{
				if (Id == null)
					WriteVerbose(string.Format("Get Rules for VM with Id: {0}", VMId));
				else
					WriteVerbose(string.Format("Get Rules for VM with Id: {0} and Id: {1}", VMId, ruleIds));
			}
			else if (Id != null)
				WriteVerbose(string.Format("Get Rules with Id: {0}", ruleIds));

			var rules = new List<object>();

			if (Id != null)
			{
				foreach (var ruleId in Id)
				{
					rules.AddRange(RulesManagementAPI.GetRules(VMId, ruleId));
				}
			}
			else
				rules.AddRange(RulesManagementAPI.GetRules(VMId, Guid.Empty));

			WriteVerbose(string.Format("Rules retiereved"));
			foreach (object rule in rules)
			{
				WriteObject(rule);
			}
		}
	}
}
