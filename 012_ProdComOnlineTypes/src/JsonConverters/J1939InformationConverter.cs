/*
 * Binds the shared converter base to IJ1939Information, with J1939Information as its concrete
 * type.
 */
using ProdComOnline.Types.Features.NodeInformation;

namespace ProdComOnline.Types.JsonConverters;

public class J1939InformationConverter : JsonConverterBase<IJ1939Information, J1939Information>
{
}
