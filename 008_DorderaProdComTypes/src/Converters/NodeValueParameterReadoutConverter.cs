/*
 * Reads INodeValueParameterReadout JSON objects as NodeValueParameterReadout instances.
 */
using Dordera.ProdCom.Types.Model.Parameter;

namespace Dordera.ProdCom.Types.Converters
{
  public class NodeValueParameterReadoutConverter : JsonConverterBase<INodeValueParameterReadout, NodeValueParameterReadout>
  {
  }
}
