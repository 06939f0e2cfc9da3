/*
 * Maps IMonitorParameterInput onto MonitorParameterInput when deserializing.
 */
using Dordera.ProdCom.Types.Model.Parameter;

namespace Dordera.ProdCom.Types.Converters
{
  public class MonitorParameterInputConverter : JsonConverterBase<IMonitorParameterInput, MonitorParameterInput>
  {
  }
}
