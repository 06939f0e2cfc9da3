using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Converters;

/// <inheritdoc cref="JsonConverterBase{ITType, TImplementationType}" />
public class SoftwareConverter : JsonConverterBase<ISoftware, Software>
{
}
