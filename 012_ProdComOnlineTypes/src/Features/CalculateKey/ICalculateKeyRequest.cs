/*
 * Key calculation request: session id, seed bytes, optional access level, part number, node,
 * product and programming script id; its Type comes from IRequest.
 */
using ProdComOnline.Types.Domain.Node;
using ProdComOnline.Types.Domain.Product;
using ProdComOnline.Types.Features;

namespace ProdComOnline.Types.Features.CalculateKey;

public interface ICalculateKeyRequest : IRequest, IEquatable<ICalculateKeyRequest>
{
  string SessionId { get; }

  byte[] Seed { get; }

  byte? AccessLevel { get; }

  string PartNumber { get; }

  INodeId NodeId { get; }

  IProductId ProductId { get; }

  string ProgrammingScriptId { get; }
}
