/*
 * Describes whether broadcast should be enabled, together with an optional node-id list that stays
 * null when omitted.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.Interfaces.Commands;

public class SetBroadcastCommand : ISetBroadcastCommand
{
    public IReadOnlyList<INodeId>? NodeIds { get; }

    public bool EnableBroadcast { get; }

    public SetBroadcastCommand(bool enableBroadcast, IReadOnlyList<INodeId>? nodes = null)
    {
        EnableBroadcast = enableBroadcast;
        NodeIds = nodes;
    }
}
