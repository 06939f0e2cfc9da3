namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate;

/// <summary>
/// The ISO 15765 protocol.
/// </summary>
public interface IIso15765Protocol : IProtocol
{
}
