/*
 * Node identifier with an int Number; the interface sets no range on it.
 */
namespace ProdComOnline.Types.Domain.Node
{
  public interface ISourceAddress : INodeId, IEquatable<INodeId>, IEquatable<ISourceAddress>
  {
    int Number { get; }
  }
}
