using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Fault.Tea2Plus;

/// <summary>
/// Reads the faults of one Tea2Plus node; the data source is needed only to interpret snapshots.
/// </summary>
public class Tea2PlusFaultRequest : IRequest<ITea2PlusFaultResponse>
{
    public required IConnection Connection { get; set; }

    public int Priority { get; set; }

    public IDataSource? DataSource { get; set; }

    public IFaultFilter? Filter { get; set; }

    public required ITea2PlusFaultProperties Properties { get; set; }

    public required ITea2PlusNode Node { get; set; }
}
