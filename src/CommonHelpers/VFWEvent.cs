using System;

namespace LorreTro.CommonHelpers.CommonData
{
    /// <summary>
    /// One event of the firewall's log for a virtual machine.
    /// </summary>
    public class VFWEvent
    {
        public DateTime Time { get; set; }

        public Guid VMId { get; set; }

        public string Message { get; set; }
    }
}
