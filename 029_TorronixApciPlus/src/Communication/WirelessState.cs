namespace Torronix.ApciPlus.Communication
{
    /// <summary>
    /// Answer to whether a connection is wireless.
    /// </summary>
    public enum WirelessState
    {
        /// <summary>
        /// Wired connection.
        /// </summary>
        No,
        /// <summary>
        /// Wireless connection.
        /// </summary>
        Yes,
        NotConnected,       // There is no active connection
        NotSupported        // The adapter, or the adapters protocol, does not support get connection type command
    }
}
