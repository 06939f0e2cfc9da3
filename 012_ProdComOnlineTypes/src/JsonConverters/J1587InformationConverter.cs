/*
 * Binds the shared converter base to IJ1587Information, with J1587Information as its concrete
 * type.
 */
using ProdComOnline.Types.Features.NodeInformation;

namespace ProdComOnline.Types.JsonConverters;

public class J1587InformationConverter : JsonConverterBase<IJ1587Information, J1587Information>
{
}
