/*
 * Input for controlling a parameter on one node: which parameter to use, the value to apply, the
 * target node and the control action.
 */
using Dordera.ProdCom.Types.Converters;
using Dordera.ProdCom.Types.Infrastructure;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Value;
using Newtonsoft.Json;

namespace Dordera.ProdCom.Types.Model.Parameter;

public class ControlParameterInput : ValueObjectBase<ControlParameterInput, IControlParameterInput>, IControlParameterInput
{
    [JsonConverter(typeof(ParameterIdentifierConverter))]
    public IParameterIdentifier ParameterIdentifier { get; set; } = default!;

    [JsonConverter(typeof(ValueConverter))]
    public IValue Value { get; set; } = default!;

    [JsonConverter(typeof(NodeIdentifierConverter))]
    public INodeIdentifier NodeIdentifier { get; set; } = default!;

    /// <summary>
    /// The converter applies even though ControlAction is not an interface, so its JSON form is
    /// whatever that converter reads and writes, not Json.NET's default enum handling.
    /// </summary>
    [JsonConverter(typeof(ControlActionConverter))]
    public ControlAction ControlAction { get; set; }
}
