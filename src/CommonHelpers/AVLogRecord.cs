using System;

namespace LorreTro.CommonHelpers.CommonData
{
    /// <summary>
    /// One record of a machine's anti-malware log.
    /// </summary>
    public class AVLogRecord
    {
        public DateTime Time { get; set; }

        public Guid VMId { get; set; }

        public string RecordBody { get; set; }
    }
}
