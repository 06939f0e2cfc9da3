/*
 * Pairs a parameter identifier with the error from writing that parameter. The error is nullable.
 */
using Dordera.ProdCom.Types.Converters;
using Dordera.ProdCom.Types.Infrastructure;
using Dordera.ProdCom.Types.Model.Error;
using Newtonsoft.Json;

namespace Dordera.ProdCom.Types.Model.Parameter;

public class WriteParameterError : ValueObjectBase<WriteParameterError, IWriteParameterError>, IWriteParameterError
{
    [JsonConverter(typeof(ParameterIdentifierConverter))]
    public IParameterIdentifier ParameterIdentifier { get; set; } = default!;

    [JsonConverter(typeof(ProdComErrorConverter))]
    public IProdComError? Error { get; set; }
}
