/*
 * Reads IMonitorConnectionReadout JSON into MonitorConnectionReadout objects.
 */
using Dordera.ProdCom.Types.Model.Connection;

namespace Dordera.ProdCom.Types.Converters
{
  public class MonitorConnectionReadoutConverter : JsonConverterBase<IMonitorConnectionReadout, MonitorConnectionReadout>
  {
  }
}
