/*
 * Manages incoming flow control per ta byte: add, remove, add all or clear.
 */
namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer
{
    public interface IIncomingFlowControl
    {
        void ClearIncoming();
        void AddIncoming(byte ta);
        void RemoveIncoming(byte ta);
        void AddAllIncoming();
    }
}
