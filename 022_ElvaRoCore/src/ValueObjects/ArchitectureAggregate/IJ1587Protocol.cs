namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate;

/// <summary>
/// The J1587 protocol.
/// </summary>
public interface IJ1587Protocol : IProtocol
{
}
