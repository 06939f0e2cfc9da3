/*
 * Reads IParameter JSON objects into Parameter instances.
 */
using Dordera.ProdCom.Types.Model.Parameter;

namespace Dordera.ProdCom.Types.Converters
{
  public class ParameterConverter : JsonConverterBase<IParameter, Parameter>
  {
  }
}
