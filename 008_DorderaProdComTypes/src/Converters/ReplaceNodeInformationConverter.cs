using Dordera.ProdCom.Types.Model.Vswd;

namespace Dordera.ProdCom.Types.Converters;

/// <inheritdoc />
public class ReplaceNodeInformationConverter : JsonConverterBase<IReplaceNodeInformation, ReplaceNodeInformation>
{
}
