/*
 * Stops the management service through VFSServiceController.Stop, writing verbose messages before
 * and after it. The second message appears only if Stop returns without throwing.
 */
using System.Management.Automation;
using LorreTro.CommonHelpers;

namespace LorreTro.VirtualFirewall.PowerShell
{
	[Cmdlet(VerbsLifecycle.Stop, "VFireWall")]
	public sealed class StopVFireWall : Cmdlet
	{
		protected override void ProcessRecord()
		{
			base.ProcessRecord();
			WriteVerbose(string.Format("Stopping {0} management service...", AssemblyProperties.AssemblyProduct));
			VFSServiceController.Stop();
			WriteVerbose(string.Format("{0} management service has been stopped.", AssemblyProperties.AssemblyProduct));
		}
	}
}
