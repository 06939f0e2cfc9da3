/*
 * A parameter with its identifier, a value, and the list of node identifiers it is associated
 * with.
 */
using Dordera.ProdCom.Types.Converters;
using Dordera.ProdCom.Types.Infrastructure;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Value;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Dordera.ProdCom.Types.Model.Parameter;

public class Parameter : ValueObjectBase<Parameter, IParameter>, IParameter
{
    [JsonConverter(typeof(ParameterIdentifierConverter))]
    public IParameterIdentifier ParameterIdentifier { get; set; } = default!;

    [JsonConverter(typeof(ValueConverter))]
    public IValue Value { get; set; } = default!;

    /// <summary>
    /// Each list element is converted separately with NodeIdentifierConverter, because the elements
    /// are of an interface type.
    /// </summary>
    [JsonProperty(ItemConverterType = typeof(NodeIdentifierConverter))]
    public IReadOnlyList<INodeIdentifier> NodeIdentifiers { get; set; } = default!;
}
