/*
 * Adapts a caller-supplied Socket to ITcpSocket by passing each call straight through.
 * Construction switches Nagle's algorithm off.
 */
using System.Net;
using System.Net.Sockets;

namespace Torronix.ApciPlus.Vocom2Rp1210Client
{
    public class TcpSocketImpl : ITcpSocket
    {
        private readonly Socket client;

        public TcpSocketImpl(Socket client)
        {
            ArgumentNullException.ThrowIfNull(client, nameof(client));
            this.client = client;
            // With NoDelay set, small sends go out at once instead of being held back for
            // batching.
            this.client.NoDelay = true;
        }

        public void Connect(Endpoint endpoint)
        {
            client.Connect(new IPEndPoint(System.Net.IPAddress.Parse(endpoint.Ip), endpoint.Port));
        }

        public Endpoint Endpoint
        {
            get
            {
                // The as-cast yields null when no remote endpoint exists, so the dereference below
                // then throws.
                var socketEndpoint = client.RemoteEndPoint as IPEndPoint;
                return new Endpoint() { Ip = socketEndpoint!.Address.ToString(), Port = socketEndpoint.Port };
            }
        }

        public bool Connected
        {
            get
            {
                return client.Connected;
            }
        }

        public int Send(byte[] data)
        {
            return client.Send(data);
        }

        public IAsyncResult BeginReceive(byte[] buffer, int offset, int size, AsyncCallback callback, object state)
        {
            // The callback should pass its result to EndReceive to get the byte count; a count of
            // 0 means the peer closed.
            return client.BeginReceive(buffer, offset, size, SocketFlags.None, callback, state);
        }

        public int EndReceive(IAsyncResult asyncResult)
        {
            return client.EndReceive(asyncResult);
        }

        public void ShutdownBoth()
        {
            client.Shutdown(SocketShutdown.Both);
        }

        public void Close()
        {
            client.Close();
        }
    }
}
