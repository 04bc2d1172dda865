/*
 * A PowerShell cmdlet that takes a mandatory, non-empty Name and looks it up through
 * RulesManagementAPI.GetServiceParameter. It logs the request and the returned value as verbose
 * messages, then writes that value to the pipeline.
 */
using System.Management.Automation;
using LorreTro.RulesManagement;
using System.Globalization;

namespace LorreTro.VirtualFirewall.PowerShell.Cmdlets
{
    /// <summary>
    /// Gets parameter from the rules management configuration
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "ConfigParameter")]
    public class GetConfigParameter : Cmdlet
    {
        #region Properties

        /// <summary>
        /// Name of the configuration parameter to get
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty()]
        public string Name
        {
            get;
            set;
        }

        #endregion 

        #region Overrided methods

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            base.WriteVerbose(string.Format(CultureInfo.InvariantCulture, @"Get config value of parameter: ""{0}""", Name));
            string value = RulesManagementAPI.GetServiceParameter(Name);
            // The null-to-empty substitution applies only to this verbose text; the next step
            // writes the raw value, so a null result reaches the pipeline unchanged.
            base.WriteVerbose(string.Format(CultureInfo.InvariantCulture, @"Config value of parameter: ""{0}"" is ""{1}""",
                Name, value ?? string.Empty));

            base.WriteObject(value);
        }

        #endregion 
    }
}
