using Dordera.ProdCom.Types.Model.Software;

namespace Dordera.ProdCom.Types.Converters;

/// <inheritdoc cref="JsonConverterBase{ITType, TImplementationType}" />
public class ProgrammingResultConverter : JsonConverterBase<IProgrammingResult, ProgrammingResult>
{
}
