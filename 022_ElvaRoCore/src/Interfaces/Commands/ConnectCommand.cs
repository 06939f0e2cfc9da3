/*
 * Bundles a connect request: a non-empty adapter list, a header, and optional connection details,
 * chassis identifier, connectivity type and user language. Only the adapter list is validated; the
 * other arguments are stored as given.
 */
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProdComAggregate;

namespace ElvaRo.Core.Interfaces.Commands;

public class ConnectCommand : IConnectCommand
{
    public ConnectCommand(IReadOnlyList<IAdapter> adapters, IHeader header, IReadOnlyList<IConnectionInformation>? connectionInformations = null, IChassisIdentifier? chassisIdentifier = null, InternetConnectivityType? internetConnectivity = null, string? userLanguage = null)
    {
        ArgumentNullException.ThrowIfNull(adapters);

        // A null list already failed above with ArgumentNullException. An empty one fails here
        // with ArgumentException, so Adapters always holds at least one entry.
        if (!adapters.Any())
        {
            throw new ArgumentException("adapters can NOT be empty.", nameof(adapters));
        }
        // ToList copies the entries, so later changes to the caller's list do not reach this
        // command.
        Adapters = adapters.ToList();
        ConnectionInformations = connectionInformations;
        ChassisIdentifier = chassisIdentifier;
        InternetConnectivity = internetConnectivity;
        UserLanguage = userLanguage;
        Header = header;
    }

    public IReadOnlyList<IAdapter> Adapters { get; }

    public IReadOnlyList<IConnectionInformation>? ConnectionInformations { get; }

    public IChassisIdentifier? ChassisIdentifier { get; }

    public InternetConnectivityType? InternetConnectivity { get; }

    public string? UserLanguage { get; }

    public IHeader Header { get; }
}
