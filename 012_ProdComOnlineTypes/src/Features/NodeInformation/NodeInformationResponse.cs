/*
 * Answers a node-information request with a session id and one information block per protocol: ISO
 * 14229, J1587 and J1939. Each block is held by interface and has its own converter, so the JSON
 * reader can create the concrete class.
 */
using ProdComOnline.Types.Domain.Node;
using ProdComOnline.Types.Infrastructure;
using ProdComOnline.Types.JsonConverters;
using Newtonsoft.Json;

namespace ProdComOnline.Types.Features.NodeInformation;

public class NodeInformationResponse :
	ValueObjectBase<NodeInformationResponse, INodeInformationResponse, IResponse>, INodeInformationResponse
{
	public string SessionId { get; set; }

	[JsonConverter(typeof(Iso14229InformationConverter))]
	public IIso14229Information Iso14229Information { get; set; }

	[JsonConverter(typeof(J1587InformationConverter))]
	public IJ1587Information J1587Information { get; set; }

	[JsonConverter(typeof(J1939InformationConverter))]
	public IJ1939Information J1939Information { get; set; }

	public RequestType Type => RequestType.NodeInformation;
}
