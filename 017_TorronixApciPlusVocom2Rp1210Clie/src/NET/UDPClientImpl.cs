/*
 * Wraps System.Net UdpClient behind IUdpClient, converting between IPEndPoint and the library's
 * Endpoint type. Receive methods copy the sender's address text and port into the caller's
 * Endpoint. Send parses the Endpoint's text back into an address. Dispose releases the underlying
 * socket.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace Torronix.ApciPlus.Vocom2Rp1210Client.NET {
    using IPAddress = System.Net.IPAddress;
    public class UdpClientImpl : IUdpClient, IDisposable {
        private readonly UdpClient udp;

        public UdpClientImpl(int port) {
            // Binds to the given local port for IPv4 only.
            udp = new UdpClient(port, AddressFamily.InterNetwork);
        }

    
        public void Dispose() {

            Dispose(true);

            // Use SupressFinalize in case a subclass 
            // of this type implements a finalizer.
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) {
            // Disposes the socket whatever the value of disposing.
            udp.Dispose();
        }

        public byte[] Receive(ref Endpoint remoteEndpoint) {
            // Placeholder endpoint (address 0, port 0); UdpClient.Receive replaces it with the
            // sender.
            var endPoint = new IPEndPoint(new IPAddress(0), 0);

            var data = udp.Receive(ref endPoint);
            remoteEndpoint.Ip = endPoint.Address.ToString();
            remoteEndpoint.Port = endPoint.Port;

            return data;
        }

        public int Send(byte[] dgram, int bytes, Endpoint endPoint) {
            // IPAddress.Parse accepts only numeric address text; a host name throws
            // FormatException.
            var remoteEndPoint = new IPEndPoint(IPAddress.Parse(endPoint.Ip), endPoint.Port);
            return udp.Send(dgram, bytes, remoteEndPoint);
        }

        public IAsyncResult BeginReceive(AsyncCallback callback, object state) {
            // The callback must call EndReceive with this result to get the datagram and its
            // sender.
            return udp.BeginReceive(callback, state);
        }

        public byte[] EndReceive(IAsyncResult asyncResult, ref Endpoint endpoint) {
            // Address 0 and port 0 as a placeholder; EndReceive overwrites it with the real
            // sender.
            var remoteEndpoint = new IPEndPoint(0, 0);
            var data = udp.EndReceive(asyncResult, ref remoteEndpoint);
            endpoint.Ip = remoteEndpoint.Address.ToString();
            endpoint.Port = remoteEndpoint.Port;
            return data;
        }
    }
}
