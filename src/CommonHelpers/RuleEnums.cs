/*
 * Values of a rule's action, direction and protocol; rules.json stores them as numbers, so their
 * order matters.
 */
namespace LorreTro.CommonHelpers.CommonData
{
    public enum RuleAction
    {
        Allow,
        Block
    }

    public enum TrafficDirection
    {
        In,
        Out
    }

    public enum ProtocolName
    {
        None,
        Any,
        Tcp,
        Udp,
        Icmp
    }
}
