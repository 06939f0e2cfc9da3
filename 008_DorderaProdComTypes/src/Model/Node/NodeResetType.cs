/*
 * Node reset kinds with explicit codes 1 to 3; the default value 0 matches none of the members.
 */
namespace Dordera.ProdCom.Types.Model.Node
{
    public enum NodeResetType
    {
        Hard = 0x01,
        KeyOffOn = 0x02,
        Soft = 0x03
    }
}
