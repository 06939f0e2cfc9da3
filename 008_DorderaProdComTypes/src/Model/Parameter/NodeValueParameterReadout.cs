/*
 * One node's readout for a parameter: the value, the node it came from, a readout error and an
 * IsDefault flag.
 */
using Dordera.ProdCom.Types.Converters;
using Dordera.ProdCom.Types.Infrastructure;
using Dordera.ProdCom.Types.Model.Error;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Value;
using Newtonsoft.Json;

namespace Dordera.ProdCom.Types.Model.Parameter;

public class NodeValueParameterReadout : ValueObjectBase<NodeValueParameterReadout, INodeValueParameterReadout>, INodeValueParameterReadout
{
    [JsonConverter(typeof(ValueConverter))]
    public IValue Value { get; set; } = default!;

    [JsonConverter(typeof(NodeIdentifierConverter))]
    public INodeIdentifier SourceNodeIdentifier { get; set; } = default!;

    [JsonConverter(typeof(ProdComErrorConverter))]
    public IProdComError ReadoutError { get; set; } = default!;

    /// <summary>
    /// A plain bool, so Json.NET needs no converter for it. It stays false when the field is absent
    /// from the JSON.
    /// </summary>
    public bool IsDefault { get; set; }
}
