/*
 * Base request contract; every request reports which RequestType it is.
 */
namespace ProdComOnline.Types.Features
{
  public interface IRequest : IEquatable<IRequest>
  {
    RequestType Type { get; }
  }
}
