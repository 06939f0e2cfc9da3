/*
 * Carries a calculate-key request: a seed, an optional access level, a session id and identifiers
 * for part, node, product and programming script. Type is fixed to CalculateKey. Equality and
 * hashing come from the property-based base class.
 */
using ProdComOnline.Types.Domain.Node;
using ProdComOnline.Types.Domain.Product;
using ProdComOnline.Types.Infrastructure;
using ProdComOnline.Types.JsonConverters;
using Newtonsoft.Json;

namespace ProdComOnline.Types.Features.CalculateKey;

public class CalculateKeyRequest :
	ValueObjectBase<CalculateKeyRequest, ICalculateKeyRequest, IRequest>, ICalculateKeyRequest
{
	public string SessionId { get; set; }
	public RequestType Type => RequestType.CalculateKey;

	public byte[] Seed { get; set; }
	public byte? AccessLevel { get; set; }
	public string PartNumber { get; set; }

	[JsonConverter(typeof(NodeIdConverter))]
	public INodeId NodeId { get; set; }

	[JsonConverter(typeof(ProductIdConverter))]
	public IProductId ProductId { get; set; }

	public string ProgrammingScriptId { get; set; }
}
