/*
 * Maps IParameterReadout onto ParameterReadout when deserializing.
 */
using Dordera.ProdCom.Types.Model.Parameter;

namespace Dordera.ProdCom.Types.Converters
{
  public class ParameterReadoutConverter : JsonConverterBase<IParameterReadout, ParameterReadout>
  {
  }
}
