/*
 * Binds the shared converter base to IIso14229Information, with Iso14229Information as its
 * concrete type.
 */
using ProdComOnline.Types.Features.NodeInformation;

namespace ProdComOnline.Types.JsonConverters;

public class Iso14229InformationConverter : JsonConverterBase<IIso14229Information, Iso14229Information>
{
}
