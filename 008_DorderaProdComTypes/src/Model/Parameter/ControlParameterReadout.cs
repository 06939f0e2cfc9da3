/*
 * Result of reading a controlled parameter: its identifier, an error for the readout and the
 * current value. Each of these is interface-typed and handled by its own converter.
 */
using Dordera.ProdCom.Types.Converters;
using Dordera.ProdCom.Types.Infrastructure;
using Dordera.ProdCom.Types.Model.Error;
using Dordera.ProdCom.Types.Model.Value;
using Newtonsoft.Json;

namespace Dordera.ProdCom.Types.Model.Parameter;

public class ControlParameterReadout : ValueObjectBase<ControlParameterReadout, IControlParameterReadout>, IControlParameterReadout
{
    [JsonConverter(typeof(ParameterIdentifierConverter))]
    public IParameterIdentifier ParameterIdentifier { get; set; } = default!;

    /// <summary>
    /// Declared non-nullable, but it starts null through default!.
    /// </summary>
    [JsonConverter(typeof(ProdComErrorConverter))]
    public IProdComError ReadoutError { get; set; } = default!;

    [JsonConverter(typeof(ValueConverter))]
    public IValue CurrentValue { get; set; } = default!;
}
