/*
 * Removes one rule by id through RulesManagementAPI.RemoveRule and turns failures into terminating
 * PowerShell errors.
 */
using System;
using System.Management.Automation;
using LorreTro.VirtualFirewall.PowerShell.AssemblyResources;
using LorreTro.RulesManagement;

namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
    /// <summary>
    /// Remove-Rule cmdlet removes rule
    /// </summary>
    [CmdletAttribute(VerbsCommon.Remove, "Rule")]
    public class RemoveRule : Cmdlet
    {
        /// <summary>
        /// Rule Id (parameter atribute)
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty()]
        public Guid Id { get; set; }

        /// <summary>
        /// Apply Now flag (parameter attribute)
        /// </summary>
        [Parameter(Mandatory = false)]
        public Boolean ApplyNow { get; set; }

		/// <summary>
		/// ProcessRecord override
		/// </summary>
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // Guid.Empty passes ValidateNotNullOrEmpty, so it is rejected here before any removal
            // is attempted.
            if (Id == System.Guid.Empty)
            {
                ThrowTerminatingError(new ErrorRecord(new ArgumentException("Id"), "Invalid Argument", ErrorCategory.InvalidArgument, Id));
            }

            WriteVerbose(String.Format("Removing Rule with Id: {0}", Id));
            try
            {
                // ApplyNow is an auto-property, so it is false unless -ApplyNow is given, unlike
                // the add-rule cmdlets where it defaults to true.
                RulesManagementAPI.RemoveRule(Id, ApplyNow);
                WriteVerbose(String.Format("Rule with Id: {0} removed", Id));
            }
            catch (ArgumentException ex)
            {
                // An ArgumentException from the API is reported as InvalidArgument, with its
                // ParamName as the target object. Every other exception becomes a NotSpecified
                // error that carries the exception itself.
                ThrowTerminatingError(new ErrorRecord(ex, "Invalid Argument", ErrorCategory.InvalidArgument, ex.ParamName));
            }
            catch (Exception ex)
            {
                ThrowTerminatingError(new ErrorRecord(ex, "Exception", ErrorCategory.NotSpecified, ex));
            }
        }
    }
}
