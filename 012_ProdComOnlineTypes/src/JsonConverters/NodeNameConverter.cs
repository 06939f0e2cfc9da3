using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Domain.Node;


namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// NodeName JSON converter
/// </summary>
public class NodeNameConverter : JsonConverterBase<INodeName, NodeName> { }
