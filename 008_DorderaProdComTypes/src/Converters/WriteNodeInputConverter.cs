using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Converters;

/// <inheritdoc />
public class WriteNodeInputConverter : JsonConverterBase<IWriteNodeInput, WriteNodeInput>
{
}
