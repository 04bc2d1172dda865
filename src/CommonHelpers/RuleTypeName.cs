namespace LorreTro.CommonHelpers.CommonNames
{
    /// <summary>
    /// The kinds of rule that the Add-*-Rule cmdlets create.
    /// </summary>
    public enum RuleTypeName
    {
        PacketRule,
        Arp,
        BroadcastIP
    }
}
