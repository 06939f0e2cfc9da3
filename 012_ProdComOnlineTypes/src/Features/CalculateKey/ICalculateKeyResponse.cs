/*
 * Response to a key calculation, carrying the key bytes.
 */
using ProdComOnline.Types.Features;

namespace ProdComOnline.Types.Features.CalculateKey;

public interface ICalculateKeyResponse : IResponse, IEquatable<ICalculateKeyResponse>
{
  byte[] Key { get; }
}
