using System;
using System.Collections.Generic;
using System.Management.Automation;
using LorreTro.RulesManagement;
using LorreTro.CommonHelpers;


namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
	[Cmdlet(VerbsCommon.Remove, "Rule")]
	public class RemoveRule : Cmdlet
	{
		[Parameter(Mandatory = true),
		ValidateNotNullOrEmpty]
		public Guid Id { get; set; }

		[Parameter(Mandatory = false)]
		public Boolean ApplyNow { get; set; }

		/// <summary>
		/// Errors from RemoveRule become terminating errors. ArgumentException keeps its parameter
		/// name as the target object, and anything else is reported as NotSpecified.
		/// </summary>
		protected override void ProcessRecord()
		{
			base.ProcessRecord();

			if (Id == Guid.Empty)
                ThrowTerminatingError(new ErrorRecord(new ArgumentException("Id"), "Invalid Argument", ErrorCategory.InvalidArgument, Id));

			WriteVerbose(string.Format("Removing Rule with Id: {0}", Id));

			try
			{
				// ApplyNow defaults to false, so the removal is not applied immediately unless it
				// is requested.
				RulesManagementAPI.RemoveRule(Id, ApplyNow);
				WriteVerbose(string.Format("Rule with Id: {0} removed", Id));
			}
			catch (ArgumentException ex)
			{
				ThrowTerminatingError(new ErrorRecord(ex, "Invalid Argument", ErrorCategory.InvalidArgument, ex.ParamName));
			}
			catch (Exception ex)
			{
				ThrowTerminatingError(new ErrorRecord(ex, "Exception", ErrorCategory.NotSpecified, ex));
			}
		}
	}
}
