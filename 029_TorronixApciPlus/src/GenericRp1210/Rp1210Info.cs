using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Rp1210;

namespace Torronix.ApciPlus.GenericRp1210
{
    /// <summary>
    /// Connection information of an RP1210 client connection; the carrier is the RP1210 client.
    /// The adapter disconnects the client and then marks the information disconnected.
    /// </summary>
    public class Rp1210Info : IConnectionInfo, IParentConnection
    {
        private IRp1210Connection? rp1210Connection;

        public Rp1210Info(IRp1210Connection rp1210Connection)
        {
            this.rp1210Connection = rp1210Connection;
            IsConnected = rp1210Connection != null;
        }

        public bool IsConnected { get; private set; }

        public ICarrier? Carrier => rp1210Connection;

        public Connection? Connection { get; private set; }

        Connection IParentConnection.Connection
        {
            get => Connection!;
            set => Connection = value;
        }

        public string Description => rp1210Connection?.ToString() ?? "Rp1210Connection[none]";

        /// <summary>
        /// Asks the adapter whether the client runs over a wireless link.
        /// </summary>
        public WirelessState IsWireless()
        {
            if (!IsConnected || rp1210Connection == null)
            {
                return WirelessState.NotConnected;
            }
            var reply = new byte[1];
            if (rp1210Connection.SendCommand((short)Command.GetWirelessState, reply, (short)reply.Length) != 0)
            {
                return WirelessState.NotSupported;
            }
            return reply[0] == 0 ? WirelessState.No : WirelessState.Yes;
        }

        public void SetDisconnected()
        {
            IsConnected = false;
        }

        public void Dispose()
        {
            rp1210Connection = null;
        }
    }
}
