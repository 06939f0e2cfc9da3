namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate;

/// <summary>
/// The J1939 protocol.
/// </summary>
public interface IJ1939Protocol : IProtocol
{
}
