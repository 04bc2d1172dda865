using System;
using System.Management.Automation;
using LorreTro.CommonHelpers;

namespace LorreTro.VirtualFirewall.PowerShell
{
    /// <summary>
    /// <para type="synopsis">
    /// Gets a virtual firewall service status.
    /// </para>
    /// <para type="description">
    /// Shows a status of virtual firewall service.
    /// </para>
    /// <para type="example">
    /// <para>Example command:</para>
    /// <c>PS&gt;Get-VFireWall</c>
    /// <para>This example demonstrates how to get a status of virtual fireWall service</para>
    /// </para>
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "VFireWall")]
    public sealed class GetVFireWall : Cmdlet
    {

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            WriteVerbose(String.Format("Obtaining {0} management service status...", AssemblyProperties.AssemblyProduct));
            // Exceptions raised by GetStatus propagate as cmdlet errors; no status object is
            // written in that case.
            WriteObject(new VFireWall {Status = VFSServiceController.GetStatus()});
        }
    }
}
