/*
 * Declares a two-state status enum: Stopped (0, the default) and Running.
 */
using System.Management.Automation;
using LorreTro.CommonHelpers;
using System.ServiceProcess;

namespace LorreTro.VirtualFirewall.PowerShell {
    public enum VFWStatus {
        Stopped,
        Running
    }
}
