namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate;

/// <summary>
/// The ISO 13400 (DoIP) protocol.
/// </summary>
public interface IIso13400Protocol : IProtocol
{
}
