/*
 * Binds INodeName to the NodeName class for JSON reading.
 */
using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Converters
{
  public class NodeNameConverter : JsonConverterBase<INodeName, NodeName>
  {
  }
}
