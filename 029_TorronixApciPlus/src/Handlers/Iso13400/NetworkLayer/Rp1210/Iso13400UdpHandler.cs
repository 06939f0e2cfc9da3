namespace Torronix.ApciPlus.Handlers.Iso13400.NetworkLayer.Rp1210
{
    using System;
    using System.Net;
    using Torronix.ApciPlus.Communication;
    using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
    using Torronix.ApciPlus.DoIP;
    using Torronix.ApciPlus.DoIP.Iso13400;
    using Torronix.ApciPlus.Handlers.Common.RP1210;
    using Torronix.ApciPlus.Logging;
    using Torronix.ApciPlus.Utilities;

    /// <summary>
    /// DoIP UDP through an adapter that holds the UDP socket itself and passes datagrams over its
    /// RP1210 client. Each message sent is the destination IP address (4 bytes for IPv4, 16 for
    /// IPv6) followed by the DoIP message; each message read is a four-byte timestamp, the
    /// sender's IP address and the DoIP message(s) of one datagram.
    /// </summary>
    internal class Iso13400UdpHandler : Rp1210Handler, IDisposable
    {
        private static readonly BothLogs Log = new(new DoubleLog(typeof(Iso13400UdpHandler)));

        private const int ReadBufferSize = 5000;

        private const int TimestampLength = 4;

        private readonly IDoipAdapter doipAdapter;
        private readonly UdpReceiveHandler udpReceived;
        private readonly int addressLength;
        private bool isClosed;

        public Iso13400UdpHandler(IConnectionInfo rp1210Info, IDoipAdapter adapter, IpVersion ipVersion, UdpReceiveHandler udpReceived)
            : base(rp1210Info, adapter, null, Log)
        {
            doipAdapter = adapter;
            this.udpReceived = udpReceived;
            addressLength = ipVersion == IpVersion.V4 ? 4 : 16;
            StartReceiveThread();
        }

        public override TimeMonitor Monitor => baseMonitor;

        /// <summary>
        /// Sends one DoIP message to the given address.
        /// </summary>
        public void SendMessage(byte[] data, IPAddress address)
        {
            byte[] addressBytes = address.GetAddressBytes();
            var message = new byte[addressBytes.Length + data.Length];
            Array.Copy(addressBytes, message, addressBytes.Length);
            Array.Copy(data, 0, message, addressBytes.Length, data.Length);
            RequestResult result = SendMessage(new UdpTxMsg(message));
            if (result.Exception != null)
            {
                throw result.Exception;
            }
        }

        public void Dispose()
        {
            if (isClosed)
            {
                return;
            }
            isClosed = true;
            StopReceiveThread();
        }

        protected override byte[] GetReadBuffer()
        {
            return new byte[ReadBufferSize];
        }

        protected override void HandleMessage(byte[] data, int size)
        {
            int index = TimestampLength + addressLength;
            if (size <= index)
            {
                return;
            }
            var address = new IPAddress(new ReadOnlySpan<byte>(data, TimestampLength, addressLength));
            // One datagram can hold several DoIP messages back to back.
            while (index < size)
            {
                var message = DoipReceivedMessage.CreateDoipReceivedMessage(data, (uint)index, (uint)(size - index), address);
                if (message == null)
                {
                    return;
                }
                udpReceived?.Invoke(doipAdapter, message);
                index += (int)message.ResponseMessage.Length;
            }
        }

        protected override void SendMessageAsyncComplete(RequestResult result, Rp1210TxMsg msg)
        {
        }

        protected override void HandleReceiveError(Exception exception)
        {
            Log.privateLog.Warn(exception.Message);
        }

        private sealed class UdpTxMsg(byte[] data) : Rp1210TxMsg
        {
            public override byte[] Rp1210Data => data;

            public override int Size => data.Length;
        }
    }
}
