using System;

namespace LorreTro.CommonHelpers.CommonData
{
    /// <summary>
    /// The flags that can be switched on for a virtual machine.
    /// </summary>
    [Flags]
    public enum VMStates
    {
        None = 0,
        Monitoring = 1,
        AVCheck = 2
    }
}
