using System;

namespace Torronix.ApciPlus.Communication
{
    /// <summary>
    /// Provides connection information.
    /// </summary>
    public interface IConnectionInfo : IDisposable
    {
        /// <summary>
        /// Gets a value that indicates whether the adapter is connected to a PC.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Identifies the carrier category of the underlying communication medium.
        /// </summary>
        ICarrier Carrier { get; }

        /// <summary>
        /// Provides detailed information about the underlying communication medium.
        /// </summary>
        Connection Connection { get; }

        /// <summary>
        /// Whether the connection runs wirelessly; also reports no connection or no support for the
        /// check.
        /// </summary>
        WirelessState IsWireless();

        /// <summary>
        /// Provides a human-friendly description of the referring instance.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Sets <see cref="IsConnected"/> property to <c>false</c>.
        /// </summary>
        void SetDisconnected();
    }
}
