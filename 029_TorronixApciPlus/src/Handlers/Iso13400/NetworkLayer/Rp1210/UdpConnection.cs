namespace Torronix.ApciPlus.Handlers.Iso13400.NetworkLayer.Rp1210
{
    using Torronix.ApciPlus.Communication;

    /// <summary>
    /// A DoIP UDP connection over an adapter's RP1210 client: the connection and the handler
    /// that sends and receives its datagrams.
    /// </summary>
    internal class UdpConnection
    {
        public readonly IConnection connection;

        public UdpConnection(IConnection connection, Iso13400UdpHandler handler)
        {
            this.connection = connection;
            Handler = handler;
            // The receive thread stops before the RP1210 client goes, whoever closes the connection.
            connection.Closing += _ => Handler.Dispose();
        }

        public Iso13400UdpHandler Handler { get; }

        /// <summary>
        /// Closes the connection, which stops the handler first.
        /// </summary>
        public void Close()
        {
            connection.Close();
        }
    }
}
