namespace LorreTro.CommonHelpers.CommonData
{
    /// <summary>
    /// How much of the firewall's log a virtual machine keeps.
    /// </summary>
    public class VMSettings
    {
        public int LogRetentionDays { get; set; }

        public int LogRecordsCount { get; set; }

        public LogLevel LogLevel { get; set; }
    }
}
