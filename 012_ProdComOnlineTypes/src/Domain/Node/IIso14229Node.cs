/*
 * Node reached over Iso14229, identified by an INodeName and optionally naming a primary
 * bootloader.
 */
namespace ProdComOnline.Types.Domain.Node
{
  public interface IIso14229Node : INode<INodeName>, IEquatable<IIso14229Node>
  {
    string? PrimaryBootloader { get; }
  }
}
