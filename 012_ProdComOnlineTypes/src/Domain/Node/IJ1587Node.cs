/*
 * Node identified by an IMid, with an optional Dst1 string.
 */
namespace ProdComOnline.Types.Domain.Node
{
  public interface IJ1587Node : INode<IMid>, IEquatable<IJ1587Node>
  {
    string? Dst1 { get; }
  }
}
