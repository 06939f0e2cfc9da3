/*
 * Asks for node information for one product and a list of nodes, each node read through
 * NodeConverter. Type is fixed to NodeInformation.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ProdComOnline.Types.Domain.Node;
using ProdComOnline.Types.Domain.Product;
using ProdComOnline.Types.Infrastructure;
using ProdComOnline.Types.JsonConverters;

namespace ProdComOnline.Types.Features.NodeInformation;

public class NodeInformationRequest :
	ValueObjectBase<NodeInformationRequest, INodeInformationRequest, IRequest>, INodeInformationRequest
{
	[JsonConverter(typeof(ProductIdConverter))]
	public IProductId ProductId { get; set; }

	[JsonProperty(ItemConverterType = typeof(NodeConverter))]
	public IReadOnlyList<INode> Nodes { get; set; }

	public RequestType Type => RequestType.NodeInformation;

	/// <summary>
	/// Filter may be left null when no filtering is wanted.
	/// </summary>
	public NodeInformationFilterType? Filter { get; set; }
}
