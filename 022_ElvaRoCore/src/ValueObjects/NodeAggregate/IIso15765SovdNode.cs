using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ValueObjects.NodeAggregate;

/// <summary>
/// An ISO 15765 node reached through a SOVD server.
/// </summary>
public interface IIso15765SovdNode : IIso15765Node<ISovdConnectionInformation>
{
}
