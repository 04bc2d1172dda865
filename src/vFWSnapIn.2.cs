using System.Management.Automation;
using System.ComponentModel;
using LorreTro.VirtualFirewall.PowerShell.AssemblyResources;

namespace LorreTro.VirtualFirewall.PowerShell
{
    /// <summary>
    /// RunInstaller lets installutil register this snap-in so PowerShell can load it.
    /// </summary>
    [RunInstaller(true)]
    public class vFWSnapIn: PSSnapIn
    {
        public override string Name
        {
            get
            {
                return Resource.SnapinName;
            }
        }

        public override string Vendor
        {
	        get {
                return Resource.SnapinVendor;
            }
        }

        public override string VendorResource
        {
	        get {
                // Returns the two resource strings concatenated, not a resource key; for example,
                // name "A" and vendor "B" give "AB".
                return Resource.SnapinName + Resource.SnapinVendor;
            }
        }

        public override string Description
        {
	        get {
                return Resource.SnapinDescription;
            }
        }

        public override string DescriptionResource
        {
	        get {
                return Resource.SnapinName + Resource.SnapinDescription;
            }
        }
    }
}
