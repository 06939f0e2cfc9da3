/*
 * Factory contract for TCP clients, TCP socket wrappers and tagged debug logs.
 */
using System.Net.Sockets;

namespace Torronix.ApciPlus.Vocom2Rp1210Client {
    public interface INetFactory {
        ITcpClient CreateTcpClient();

        IDebugLog CreateLog(string tag);

        ITcpSocket CreateTcpSocket(Socket client);
    }
}
