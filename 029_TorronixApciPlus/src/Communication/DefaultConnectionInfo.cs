/*
 * Minimal connection info that holds a carrier, reports connected from construction until
 * SetDisconnected, and reports no wireless support. Connection is set by the owning Connection's
 * constructor through IParentConnection.
 */
namespace Torronix.ApciPlus.Communication
{
    internal class DefaultConnectionInfo : IConnectionInfo, IParentConnection
    {
        public DefaultConnectionInfo(ICarrier carrier)
        {
            Carrier = carrier;
            IsConnected = true;
        }

        public void Dispose()
        {
            // Only the carrier reference is dropped; IsConnected is left unchanged.
            Carrier = null;
        }

        public bool IsConnected { get; private set; }

        public WirelessState IsWireless()
        {
            return WirelessState.NotSupported;
        }

        public string Description
        {
            get { return "Default connection info."; }
        }

        public ICarrier Carrier { get; private set; }

        public Connection Connection { get; internal set; }

        public void SetDisconnected()
        {
            IsConnected = false;
        }

        Connection IParentConnection.Connection
        {
            get => this.Connection;
            set => this.Connection = value;
        }
    }
}
