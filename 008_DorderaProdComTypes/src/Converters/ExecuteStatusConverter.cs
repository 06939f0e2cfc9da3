/*
 * Pairs IExecuteStatus with ExecuteStatus through JsonConverterBase, adding no members.
 */
using Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate;

namespace Dordera.ProdCom.Types.Converters
{
    public class ExecuteStatusConverter : JsonConverterBase<IExecuteStatus, ExecuteStatus>
    {
    }
}
