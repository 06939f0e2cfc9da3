/*
 * Pairs IChassisIdentifier with ChassisIdentifier through JsonConverterBase, adding no members.
 */
using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Converters
{
    public class ChassisIdentifierConverter : JsonConverterBase<IChassisIdentifier, ChassisIdentifier>
    {
    }
}
