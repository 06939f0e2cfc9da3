using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ValueObjects.NodeAggregate;

/// <summary>
/// The protocol tells which concrete id type to expect.
/// </summary>
public interface INodeId : IEquatable<INodeId>
{
    /// <summary>
    /// The protocol of the node.
    /// </summary>
    public ProtocolType Protocol { get; }
}
