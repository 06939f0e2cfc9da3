/*
 * Reads RP1210 configuration into one generic info entry per vendor.
 */
using Dordera.ProdCom.Types.Model.Device;

namespace AdapterLocate.Windows.Interfaces;

public interface IRp1210FileReader
{
    IReadOnlyList<IGenericRp1210Info> GetRp1210InfoByVendor();
}
