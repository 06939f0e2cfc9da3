using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.BroadcastControl.Tea2;

/// <summary>
/// Turns the broadcast of the given Tea2 nodes on or off.
/// </summary>
public class Tea2BroadcastControlRequest : IRequest<ITea2BroadcastControlResponse>
{
    public required IConnection Connection { get; set; }

    public int Priority { get; set; }

    public required IReadOnlyList<ITea2Node> Nodes { get; set; }

    public bool EnableBroadcast { get; set; }
}
