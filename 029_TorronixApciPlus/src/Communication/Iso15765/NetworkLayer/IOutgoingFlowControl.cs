/*
 * Manages outgoing flow control per sa byte: add, remove, add all or clear.
 */
namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer
{
    public interface IOutgoingFlowControl
    {
        void ClearOutgoing();
        void AddOutgoing(byte sa);
        void RemoveOutgoing(byte sa);
        void AddAllOutgoing();
    }
}
