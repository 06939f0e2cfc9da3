/*
 * Request to read one parameter, optionally with node identifiers, a read parameter type and
 * parameter groups. Each of those three members is nullable.
 */
using Dordera.ProdCom.Types.Converters;
using Dordera.ProdCom.Types.Infrastructure;
using Dordera.ProdCom.Types.Model.Node;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Dordera.ProdCom.Types.Model.Parameter;

public class ReadParameterInput : ValueObjectBase<ReadParameterInput, IReadParameterInput>, IReadParameterInput
{
    [JsonConverter(typeof(ParameterIdentifierConverter))]
    public IParameterIdentifier ParameterIdentifier { get; set; } = default!;

    [JsonProperty(ItemConverterType = typeof(NodeIdentifierConverter))]
    public IReadOnlyList<INodeIdentifier>? NodeIdentifiers { get; set; }

    /// <summary>
    /// A nullable enum, so an absent value stays null instead of taking the enum's first member.
    /// The converter handles its JSON form.
    /// </summary>
    [JsonConverter(typeof(ReadParameterTypeConverter))]
    public ReadParameterType? ReadParameterType { get; set; }

    public IReadOnlyList<string>? ParameterGroups { get; set; }
}
