namespace ProdComOnline.Types.Domain.Node
{
  /// <summary>
  /// J1939 node identified by its source address; adds nothing to the typed node.
  /// </summary>
  public interface IJ1939Node : INode<ISourceAddress>, IEquatable<IJ1939Node>
  {
  }
}
