// Stand-in for Windows PowerShell 5.1's System.Management.Automation.PSSnapIn, the base class of a
// snap-in; PowerShell 7's System.Management.Automation has no such class.
namespace System.Management.Automation
{
    public abstract class PSSnapIn
    {
        public abstract string Name { get; }

        public abstract string Vendor { get; }

        public abstract string Description { get; }

        public virtual string VendorResource
        {
            get { return null; }
        }

        public virtual string DescriptionResource
        {
            get { return null; }
        }
    }
}
