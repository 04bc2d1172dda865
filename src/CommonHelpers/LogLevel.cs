namespace LorreTro.CommonHelpers.CommonData
{
    /// <summary>
    /// What the firewall logs for a virtual machine.
    /// </summary>
    public enum LogLevel
    {
        None,
        Errors,
        Packages
    }
}
