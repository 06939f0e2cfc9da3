/*
 * Wraps a System.Net.Sockets.TcpClient behind ITcpClient. Connect creates the client and opens the
 * connection. The stream, the connection state, Close and the socket wrapper all act on that same
 * client, so Connect must run before any of them.
 */
using System.Net;
using System.Net.Sockets;
using Torronix.ApciPlus.AuthService;

namespace Torronix.ApciPlus.Vocom2Rp1210Client
{
    public class TcpClientImpl : ITcpClient
    {
        private TcpClient embeddedClient;
        private readonly INetFactory netFactory;

        public TcpClientImpl(INetFactory netFactory)
        {
            ArgumentNullException.ThrowIfNull(netFactory, nameof(netFactory));
            this.netFactory = netFactory;
        }

        public void Connect(Endpoint ep)
        {
            IPEndPoint endpoint = new IPEndPoint(System.Net.IPAddress.Parse(ep.Ip), ep.Port);
            // Creating the client with the endpoint's address family lets IPv6 as well as IPv4
            // targets connect. IPAddress.Parse above throws FormatException for a string that is
            // not an address.
            embeddedClient = new TcpClient(endpoint.AddressFamily);
            embeddedClient.Connect(endpoint);
        }

        public Stream GetStream()
        {
            return embeddedClient.GetStream();
        }

        public bool Connected
        {
            get
            {
                return embeddedClient.Connected;
            }
        }

        public void Close()
        {
            embeddedClient.Client.Shutdown(SocketShutdown.Both);
            embeddedClient.Client.Close();
            embeddedClient.Close();
        }

        public ITcpSocket Client
        {
            get
            {
                // Each read asks the factory for a new wrapper around the same underlying socket.
                return netFactory.CreateTcpSocket(embeddedClient.Client);
            }
        }
    }
}
