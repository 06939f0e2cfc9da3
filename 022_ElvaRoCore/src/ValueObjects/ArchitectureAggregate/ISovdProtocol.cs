namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate;

/// <summary>
/// The SOVD protocol.
/// </summary>
public interface ISovdProtocol : IProtocol
{
}
