/*
 * Name-style ISO 15765 node id built from Family, Type and Position, with NodeIdType defaulting to
 * NodeName.
 */
namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public interface INodeName : IIso15765NodeId
{
    ushort Family { get; set; }
    ushort Type { get; set; }
    ushort Position { get; set; }

    Iso15765NodeIdType IIso15765NodeId.NodeIdType => Iso15765NodeIdType.NodeName;
}
