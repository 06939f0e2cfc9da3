/*
 * Binds the shared converter base to IChassisId, with ChassisId as its concrete type.
 */
using ProdComOnline.Types.Domain.Product;

namespace ProdComOnline.Types.JsonConverters
{
    public class ChassisIdConverter : JsonConverterBase<IChassisId, ChassisId>
    {
    }
}
