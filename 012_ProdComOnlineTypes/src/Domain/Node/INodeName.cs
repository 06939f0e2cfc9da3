/*
 * Node identifier made of three unsigned 16-bit parts: family, type and position.
 */
namespace ProdComOnline.Types.Domain.Node;

public interface INodeName : INodeId, IEquatable<INodeId>, IEquatable<INodeName>
{
  ushort Family { get; }

  ushort Type { get; }

  ushort Position { get; }
}
