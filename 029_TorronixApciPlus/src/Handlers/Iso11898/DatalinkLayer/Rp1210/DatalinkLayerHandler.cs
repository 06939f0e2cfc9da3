namespace Torronix.ApciPlus.Handlers.Iso11898.DatalinkLayer.Rp1210
{
    using System;
    using System.Threading;
    using Torronix.ApciPlus.Communication;
    using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
    using Torronix.ApciPlus.Logging;
    using Torronix.ApciPlus.Utilities;

    /// <summary>
    /// The CAN (ISO 11898) data link layer over an RP1210 connection: the public face of
    /// <see cref="L_DataServer"/>, which sends and receives the frames.
    /// </summary>
    public class DatalinkLayerHandler : ILogicalLinkControlServices, IMonitorable, IDisposable
    {
        /// <summary>
        /// The service primitive a logged frame belongs to.
        /// </summary>
        public enum Primitive
        {
            Request,
            Confirm,
            Indication,
        }

        /// <summary>
        /// Read threads of new handlers wait on this before their first read.
        /// </summary>
        public static ManualResetEvent AllowReadThreadsToStart = new ManualResetEvent(true);

        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(DatalinkLayerHandler)));

        private readonly L_DataServer server;

        public DatalinkLayerHandler(IConnectionInfo rp1210Info, IAdapter adapter)
        {
            ConnectionInfo = rp1210Info;
            Adapter = adapter;
            // Creating the server registers it with Rp1210Manager and starts its receive thread.
            server = new L_DataServer(rp1210Info, adapter, log);
        }

        /// <summary>
        /// The connection this layer runs on.
        /// </summary>
        public IConnectionInfo ConnectionInfo { get; }

        public IAdapter Adapter { get; }

        public bool IsEchoOn
        {
            get => server.IsEchoOn;
            set => server.IsEchoOn = value;
        }

        public bool IsConnected => server.IsConnected;

        public IL_Data L_Data => server;

        public TimeMonitor Monitor => server.Monitor;

        public void Dispose()
        {
            server.Dispose();
        }
    }
}
