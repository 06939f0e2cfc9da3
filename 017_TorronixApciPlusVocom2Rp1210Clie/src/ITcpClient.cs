/*
 * Abstraction over a TCP client: connect to an endpoint, get its stream, close it.
 */
using System.IO;

namespace Torronix.ApciPlus.Vocom2Rp1210Client {
    public interface ITcpClient {

        ITcpSocket Client { get;  }
        void Connect(Endpoint ep);

        Stream GetStream();
        bool Connected { get; }

        void Close();
    }
}
