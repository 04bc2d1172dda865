/*
 * Registers this assembly's cmdlets as a PowerShell snap-in. RunInstaller lets installer tools
 * such as InstallUtil find it, and each property reads its text from the Resource strings on every
 * access.
 */
using System.ComponentModel;
using System.Management.Automation;
using LorreTro.VirtualFirewall.PowerShell.AssemblyResources;

namespace LorreTro.VirtualFirewall.PowerShell
{
    /// <summary>
    /// vFirewall Snapins class
    /// </summary>
    [RunInstaller(true)]
    public class vFWSnapIn : PSSnapIn
    {
        /// <summary>
        /// Snapin Name
        /// </summary>
        public override string Name
        {
            get
            {
                // Looked up with Resource.Culture, which is null unless set, so the current UI
                // culture decides the text.
                return Resource.SnapinName;
            }
        }

        /// <summary>
        /// Snapin Vendor
        /// </summary>
        public override string Vendor
        {
            get
            {
                return Resource.SnapinVendor;
            }
        }

        /// <summary>
        /// Snapin Vendor Resource
        /// </summary>
        public override string VendorResource
        {
            get
            {
                // Returns the name and vendor strings joined with no separator between them.
                return Resource.SnapinName + Resource.SnapinVendor;
            }
        }

        /// <summary>
        /// Snapin Description
        /// </summary>
        public override string Description
        {
            get
            {
                return Resource.SnapinDescription;
            }
        }

        /// <summary>
        /// Snapin Description Resource
        /// </summary>
        public override string DescriptionResource
        {
            get
            {
                // Likewise joins the name and description strings directly.
                return Resource.SnapinName + Resource.SnapinDescription;
            }
        }
    }
}
