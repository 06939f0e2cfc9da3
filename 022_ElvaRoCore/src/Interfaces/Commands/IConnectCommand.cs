/*
 * Connect command carrying the adapters and connection descriptions to use, plus an optional
 * chassis identifier, internet connectivity and user language; the header is the only reference
 * member whose type is not nullable.
 */
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProdComAggregate;

namespace ElvaRo.Core.Interfaces.Commands;

public interface IConnectCommand : ICommand
{
  IReadOnlyList<IAdapter> Adapters { get; }
  IReadOnlyList<IConnectionInformation> ConnectionInformations { get; }
  IChassisIdentifier? ChassisIdentifier { get; }
  InternetConnectivityType? InternetConnectivity { get; }
  string? UserLanguage { get; }
  IHeader Header { get; }
}
