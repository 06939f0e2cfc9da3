using Dordera.ProdCom.Types.Model.Package;

namespace Dordera.ProdCom.Types.Converters;

/// <inheritdoc cref="JsonConverterBase{ITType, TImplementationType}" />
public class ResourceConverter : JsonConverterBase<IResource, Resource>
{
}
