/*
 * Base response contract; every response reports a RequestType.
 */
namespace ProdComOnline.Types.Features
{
  public interface IResponse : IEquatable<IResponse>
  {
    RequestType Type { get; }
  }
}
