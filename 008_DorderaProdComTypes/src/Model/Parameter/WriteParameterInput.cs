/*
 * Request to write one value to a parameter on a single node.
 */
using Dordera.ProdCom.Types.Converters;
using Dordera.ProdCom.Types.Infrastructure;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Value;
using Newtonsoft.Json;

namespace Dordera.ProdCom.Types.Model.Parameter;

public class WriteParameterInput : ValueObjectBase<WriteParameterInput, IWriteParameterInput>, IWriteParameterInput
{
    /// <summary>
    /// All three members are interface-typed and start null through default!. A caller or a
    /// deserializer is expected to set each one.
    /// </summary>
    [JsonConverter(typeof(ParameterIdentifierConverter))]
    public IParameterIdentifier ParameterIdentifier { get; set; } = default!;

    [JsonConverter(typeof(ValueConverter))]
    public IValue Value { get; set; } = default!;

    [JsonConverter(typeof(NodeIdentifierConverter))]
    public INodeIdentifier NodeIdentifier { get; set; } = default!;
}
