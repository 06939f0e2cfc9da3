using System;
using Torronix.ApciPlus.Communication;

namespace Torronix.ApciPlus.Communication
{
    /// <summary>
    /// Life cycle state of a connection.
    /// </summary>
    public enum ConnectionState
    {
        /// <summary>
        /// Connection is active.
        /// </summary>
        Connected,

        /// <summary>
        /// Connection is paused.
        /// </summary>
        Suspended,

        /// <summary>
        /// Connection lost, trying to reconnect.
        /// </summary>
        Reconnecting,

        /// <summary>
        /// Action state, the Connection is performing clean shut down.
        /// </summary>
        Disconnecting
    }

    /// <summary>
    /// State of the activation line.
    /// </summary>
    public enum ActivationLineState
    {
        /// <summary>
        /// Line off.
        /// </summary>
        Inactive,
        /// <summary>
        /// Line on.
        /// </summary>
        Active
    }

    /// <summary>
    /// DoIP setting reported by an IP adapter.
    /// </summary>
    public enum DoipConfiguration
    {
        /// <summary>
        /// Detection is still in progress.
        /// </summary>
        DetectionInProgress,
        /// <summary>
        /// No Ethernet available.
        /// </summary>
        NoEthernet,
        /// <summary>
        /// Ethernet setting A.
        /// </summary>
        EthernetConfigurationA,
        /// <summary>
        /// Ethernet setting B.
        /// </summary>
        EthernetConfigurationB,
        /// <summary>
        /// The adapter does not support DoIP settings.
        /// </summary>
        NotSupportedByAdapter
    }
}
