using System;
using System.Collections.Generic;
using System.Management.Automation;
using LorreTro.CommonHelpers;
using LorreTro.CommonHelpers.CommonData;
using LorreTro.RulesManagement;


namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
	[CLSCompliant(false)]
	[Cmdlet(VerbsCommon.Get, "AVCheckState")]
	public class GetAVCheckState : Cmdlet
	{

		#region Parameters

		[Parameter(Mandatory = false),
		ValidateNotNullOrEmpty]
		public Guid VMId
		{
			get
			{
				return _VMId;
			}
			set
			{
				_VMId = value;
			}
		}

		#endregion

		#region Cmdlet Overrides

		protected override void ProcessRecord()
		{
			base.ProcessRecord();

			// When VMId is left unset it keeps the field default Constant.AllMachinesId, and the
			// verbose text then reports the query as covering all VMs.
			if (VMId != Constant.AllMachinesId)
			{
				WriteVerbose(string.Format("Get Antivirus check state state for VM: {0}", VMId));
			}
			else
			{
				WriteVerbose("Get Antivirus check state for all VMs");
			}
			// Emits one object per dictionary entry; an empty dictionary writes nothing to the
			// pipeline.
			Dictionary<Guid, bool> states = RulesManagementAPI.GetCheckState(VMId, VMStates.AVCheck);

			foreach(KeyValuePair<Guid, bool> state in states)
			{
				WriteObject(new {
					VMId = state.Key,
					AVCheckSate = state.Value
				});
			}

		}

		#endregion

		#region Fields

		/// <summary>
		/// This default lets an omitted -VMId mean every machine for the GetCheckState call.
		/// </summary>
		private Guid _VMId = Constant.AllMachinesId;

		#endregion
	}
}
