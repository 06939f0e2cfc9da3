using System;
using System.Threading;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Rp1210;

namespace Torronix.ApciPlus.GenericRp1210
{
    /// <summary>
    /// Connection information of an RP1210 client connection; the carrier is the RP1210 client.
    /// The adapter disconnects the client and then marks the information disconnected.
    /// Suspending closes the driver client; resuming connects a new one with the connection's
    /// current settings (e.g. a new bus speed) and gives its client id to the same carrier, so the
    /// handlers reading from the carrier carry on.
    /// </summary>
    public class Rp1210Info : IConnectionInfo, IParentConnection, ISuspendable
    {
        private IRp1210Connection? rp1210Connection;
        private Connection? suspendedConnection;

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
        /// Told by the ported APCI layer's port when its client connects (0 with the client id),
        /// stops responding (1) or closes (2).
        /// </summary>
        public ApciWrapper.Apci.Rp1210ConnectionCallbackDelegate? Rp1210ConnectionCallback { get; set; }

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

        #region ISuspendable

        public Lock SyncRoot { get; } = new Lock();

        public bool Suspended { get; private set; }

        public ConnectionState State { get; private set; } = ConnectionState.Connected;

        public event SuspendEvent? Changing;

        public void Suspend(Connection connection)
        {
            using (SyncRoot.EnterScope())
            {
                if (Suspended || rp1210Connection == null)
                {
                    return;
                }
                suspendedConnection = connection;
                Suspended = true;
                State = ConnectionState.Suspended;
                Changing?.Invoke(SuspendEventType.Suspended);
                rp1210Connection.ClientDisconnect();
            }
        }

        public bool Resume()
        {
            using (SyncRoot.EnterScope())
            {
                if (!Suspended)
                {
                    return true;
                }
                var connection = suspendedConnection ?? Connection;
                if (rp1210Connection is not IConnectionWithChangableClientId carrier ||
                    connection?.Adapter is not Rp1210Adapter adapter)
                {
                    return false;
                }

                State = ConnectionState.Reconnecting;
                IRp1210Connection newClient;
                try
                {
                    using (Rp1210Adapter.SyncObject.EnterScope())
                    {
                        var connectionString = adapter.GetConnectionString(connection.Settings.CommunicationSettings, connection.Settings.AdapterSettings);
                        newClient = adapter.ClientConnect(adapter.DeviceId, connectionString, Rp1210Adapter.DefaultTxBuffer, Rp1210Adapter.DefaultRxBuffer, 0);
                    }
                }
                catch (Exception)
                {
                    State = ConnectionState.Suspended;
                    return false;
                }

                carrier.SetNewClientId(newClient.ClientId);
                Suspended = false;
                State = ConnectionState.Connected;
                Changing?.Invoke(SuspendEventType.Resumed);
                return true;
            }
        }

        public void ResumeAndApplySettings()
        {
            if (Resume())
            {
                (suspendedConnection ?? Connection)?.ApplySettings();
            }
        }

        #endregion
    }
}
