/*
 * Node identifier holding a one-byte Number, so its values run from 0 to 255.
 */
namespace ProdComOnline.Types.Domain.Node;

public interface IMid : INodeId, IEquatable<INodeId>, IEquatable<IMid>
{
  byte Number { get; }
}
