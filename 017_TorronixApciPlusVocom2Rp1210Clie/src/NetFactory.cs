/*
 * Process-wide singleton that creates the TCP client, socket wrapper and debug log
 * implementations; Lazy builds the one instance on first access to Instance.
 */
using System;
using System.Net.Sockets;

namespace Torronix.ApciPlus.Vocom2Rp1210Client
{
    public class NetFactory : INetFactory
    {
        private static readonly Lazy<NetFactory> lazyInstance = new(() => new NetFactory());

        public static NetFactory Instance
        {
            get { return lazyInstance.Value; }
        }

        /// <summary>
        /// The private constructor leaves Instance as the only way to obtain a factory.
        /// </summary>
        private NetFactory()
        {
        }

        public ITcpClient CreateTcpClient()
        {
            return new TcpClientImpl(this);
        }

        public IDebugLog CreateLog(string tag)
        {
            return new NetDebugLog(tag);
        }

        public ITcpSocket CreateTcpSocket(Socket client)
        {
            return new TcpSocketImpl(client);
        }
    }
}
