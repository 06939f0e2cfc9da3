/*
 * Binds the shared converter base to IJ1587ParameterMetadata, with J1587ParameterMetadata as its
 * concrete type.
 */
using ProdComOnline.Types.Domain.Parameter;

namespace ProdComOnline.Types.JsonConverters;

public class J1587ParameterMetadataConverter : JsonConverterBase<IJ1587ParameterMetadata, J1587ParameterMetadata>
{
}
