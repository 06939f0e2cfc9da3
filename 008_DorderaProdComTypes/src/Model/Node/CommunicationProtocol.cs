/*
 * Protocols used by nodes and faults; implicit numbering gives ISO14229=0, J1587=1, J1939=2.
 */
namespace Dordera.ProdCom.Types.Model.Node
{
    public enum CommunicationProtocol
    {
        ISO14229,
        J1587,
        J1939
    }
}
