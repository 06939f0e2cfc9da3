using System;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Communication
{
    /// <summary>
    /// A communication connection.
    /// </summary>
    public interface IConnection : ILogConnection, IDisposable
    {
        /// <summary>
        /// Number of the connection.
        /// </summary>
        int Number
        { get; }

        /// <summary>
        /// Get a descriptive name for the connection.
        /// </summary>
        string Name
        { get; }

        /// <summary>
        /// Gets hardware status details.
        /// </summary>
        IHardwareStatus GetHardwareStatus();

        /// <summary>
        /// Adapter connected to.
        /// </summary>
        IAdapter Adapter { get; }

        /// <summary>
        /// The protocol in use.
        /// </summary>
        IProtocol Protocol { get; }

        /// <summary>
        /// Protocol specific connection information.
        /// </summary>
        IConnectionInfo Info { get; }

        /// <summary>
        /// Close the connection.
        /// </summary>
        void Close();

        /// <summary>
        /// Setting that are applied to the adapter and protocol.
        /// </summary>
        IConnectionSettings Settings { get; }

        /// <summary>
        /// True when a parent connection owns this connection.
        /// </summary>
        bool IsChildConnection { get; }
        
        event SettingsAppliedDelegate SettingsApplied;

        /// <summary>
        /// Only used by Adx UI to be able to reset the bus speed in a shared channel (back to <see cref="OriginalBusSpeed">OriginalBusSpeed</see>).
        /// </summary>
        uint OriginalBusSpeed
        { get; }

        /// <summary>
        /// Suspend a connection.
        /// </summary>
        void Suspend();

        /// <summary>
        /// Resume a suspended connection.
        /// </summary>
        bool Resume();

        /// <summary>
        /// Applies the settings to the current connection and all child connections, if any
        /// </summary>
        void ApplySettings();

        /// <summary>
        /// Connect to another protocol
        /// </summary>
        /// <param name="protocol">other protocol</param>
        IConnectionInfo ConnectChild(IProtocol protocol);

        /// <summary>
        /// Connect to another protocol
        /// </summary>
        /// <param name="protocol">other protocol</param>
        IConnectionInfo ConnectChild(IProtocol protocol, IAdapterSettings settings);
        /// <summary>
        /// Adopts a connection that already exists as a child. This is ignored when the caller is
        /// itself a child or already has a child for that protocol.
        /// </summary>
        void AddChildConnection(IConnection connection);

        event ConnectionClosedDelegate Closed;
        event ConnectionClosedDelegate Closing;
        event HardwareNotRespondingDelegate HardwareNotResponding;
        void OnHardwareNotResponding();

        /// <summary>
        /// True only after a logged Close. Connections made with doNotLog never report true.
        /// </summary>
        bool IsConnectionDisposed();

        // ILogConnection implementation

        string ILogConnection.Adapter
        {
            get
            {
                // The adapter may be null after Close. Protocol and Channel below also guard
                // against null, as the settings may be cleared.
                return Adapter?.ToString();
            }
        }

        string ILogConnection.Protocol
        {
            get
            {
                return Protocol?.ToString();
            }
        }

        string ILogConnection.Name
        {
            get
            {
                return Name;
            }
        }

        int? ILogConnection.Channel
        {
            get
            {
                return Settings?.AdapterSettings?.Channel;
            }
        }
    }
}
