/*
 * Description of one connection: protocol type and protocol object, connection mode, internet
 * connectivity and an optional name.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate;

public interface IConnectionInformation
{
  ProtocolType ProtocolType { get; }
  IProtocol Protocol { get; }
  IConnectionMode ConnectionMode { get; }
  InternetConnectivityType InternetConnectivity { get; }
  string? Name { get; }
}
