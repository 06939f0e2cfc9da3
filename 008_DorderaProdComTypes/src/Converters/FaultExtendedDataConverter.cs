/*
 * Pairs IFaultExtendedData with FaultExtendedData through JsonConverterBase, adding no members.
 */
using Dordera.ProdCom.Types.Model.Fault;

namespace Dordera.ProdCom.Types.Converters
{
    public class FaultExtendedDataConverter : JsonConverterBase<IFaultExtendedData, FaultExtendedData>
    {
    }
}
