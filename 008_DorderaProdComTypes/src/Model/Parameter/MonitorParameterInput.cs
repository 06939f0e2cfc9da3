/*
 * Request to monitor a list of parameters on one node.
 */
using Dordera.ProdCom.Types.Converters;
using Dordera.ProdCom.Types.Infrastructure;
using Dordera.ProdCom.Types.Model.Node;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Dordera.ProdCom.Types.Model.Parameter;

public class MonitorParameterInput : ValueObjectBase<MonitorParameterInput, IMonitorParameterInput>, IMonitorParameterInput
{
    /// <summary>
    /// The parameterless constructor lets Json.NET or an object initializer build the instance and
    /// set its properties afterwards.
    /// </summary>
    public MonitorParameterInput()
    {
    }

    /// <summary>
    /// Stores both arguments as given. The list reference is kept without copying it.
    /// </summary>
    public MonitorParameterInput(INode node, IReadOnlyList<IParameterIdentifier> parameterIdentifiers) : this()
    {
        Node = node;
        ParameterIdentifiers = parameterIdentifiers;
    }

    [JsonConverter(typeof(NodeConverter))]
    public INode Node { get; set; } = default!;

    [JsonProperty(ItemConverterType = typeof(ParameterIdentifierConverter))]
    public IReadOnlyList<IParameterIdentifier> ParameterIdentifiers { get; set; } = default!;
}
