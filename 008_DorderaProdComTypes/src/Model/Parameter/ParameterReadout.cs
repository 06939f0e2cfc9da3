/*
 * Readout of one parameter: its identifier, a readout error and a list of per-node readouts. Each
 * element of that list is read through NodeValueParameterReadoutConverter.
 */
using Dordera.ProdCom.Types.Converters;
using Dordera.ProdCom.Types.Infrastructure;
using Dordera.ProdCom.Types.Model.Error;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Dordera.ProdCom.Types.Model.Parameter;

public class ParameterReadout : ValueObjectBase<ParameterReadout, IParameterReadout>, IParameterReadout
{
    [JsonConverter(typeof(ParameterIdentifierConverter))]
    public IParameterIdentifier ParameterIdentifier { get; set; } = default!;

    [JsonConverter(typeof(ProdComErrorConverter))]
    public IProdComError ReadoutError { get; set; } = default!;

    [JsonProperty(ItemConverterType = typeof(NodeValueParameterReadoutConverter))]
    public IReadOnlyList<INodeValueParameterReadout> ValueList { get; set; } = default!;
}
