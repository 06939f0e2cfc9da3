/*
 * Narrows INodeId to ISO 15765 ids, defaulting Protocol and adding NodeIdType.
 */
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public interface IIso15765NodeId : INodeId
{
    Iso15765NodeIdType NodeIdType { get; }

    ProtocolType INodeId.Protocol => ProtocolType.Iso15765;
}
