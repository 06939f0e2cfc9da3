using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ValueObjects.NodeAggregate;

/// <summary>
/// Addressed by a one-byte source address.
/// </summary>
public interface IJ1939NodeId : IEquatable<IJ1939NodeId>, INodeId
{
    /// <summary>
    /// The J1939 node source address.
    /// </summary>
    public byte SourceAddress { get; }
}
