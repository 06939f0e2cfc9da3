/*
 * Binds the shared converter base to IJ1587MainSoftware, with J1587MainSoftware as its concrete
 * type.
 */
using ProdComOnline.Types.Domain.Software;

namespace ProdComOnline.Types.JsonConverters;

public class J1587MainSoftwareConverter : JsonConverterBase<IJ1587MainSoftware, J1587MainSoftware>
{
}
