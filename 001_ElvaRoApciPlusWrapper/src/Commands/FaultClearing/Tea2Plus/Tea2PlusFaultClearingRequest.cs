using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.FaultClearing.Tea2Plus;

/// <summary>
/// Clears the faults of one Tea2Plus node; without a filter every fault of the node is cleared.
/// </summary>
public class Tea2PlusFaultClearingRequest : IRequest<ITea2PlusFaultClearingResponse>
{
    public required IConnection Connection { get; set; }

    public int Priority { get; set; }

    public IDataSource? DataSource { get; set; }

    public required ITea2PlusNode Node { get; set; }

    public IDtcFilter? Filter { get; set; }

    public bool EcuAwakeDetectAfterReset { get; set; }
}
