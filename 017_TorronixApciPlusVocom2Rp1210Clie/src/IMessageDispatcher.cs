/*
 * Contract for routing received messages to client handlers registered by client id.
 */
namespace Torronix.ApciPlus.Vocom2Rp1210Client {
    internal interface IMessageDispatcher {
        void PutReceivedMessge(Rp1210Message message);
        void Register(ClientHandler clientHandler);
        void Remove(int clientId);
    }
}
