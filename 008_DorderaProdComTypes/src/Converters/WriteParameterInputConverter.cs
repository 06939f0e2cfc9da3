using Dordera.ProdCom.Types.Model.Parameter;

namespace Dordera.ProdCom.Types.Converters;

/// <inheritdoc />
public class WriteParameterInputConverter : JsonConverterBase<IWriteParameterInput, WriteParameterInput>
{
}
