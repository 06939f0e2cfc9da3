/*
 * Contract for a per-client handler: it receives routed messages, sends them, and returns results
 * as short status codes.
 */
namespace Torronix.ApciPlus.Vocom2Rp1210Client {
    internal interface IClientHandler {
        int ClientId { get; }
        void Close();

        short GetMessage(out byte[] message);
        void ReceiveMessage(Rp1210Message message);
        short Send(Rp1210Message message);
    	short WaitForMessage(out byte[] message);

        short SendReceive(Rp1210Message message, out Rp1210Message retMessage);
    }
}
