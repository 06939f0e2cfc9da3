using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.FaultClearing.Tea2;

/// <summary>
/// Clears the faults of the given Tea2 nodes; with a fault id only that fault is cleared.
/// </summary>
public class Tea2FaultClearingRequest : IRequest<ITea2FaultClearingResponse>
{
    public required IConnection Connection { get; set; }

    public int Priority { get; set; }

    public IDataSource? DataSource { get; set; }

    public required IReadOnlyList<ITea2Node> Nodes { get; set; }

    public IFaultId? FaultId { get; set; }
}
