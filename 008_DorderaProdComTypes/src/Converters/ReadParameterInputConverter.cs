using Dordera.ProdCom.Types.Model.Parameter;

namespace Dordera.ProdCom.Types.Converters;

/// <inheritdoc />
public class ReadParameterInputConverter : JsonConverterBase<IReadParameterInput, ReadParameterInput>
{
}
