namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer
{
    /// <summary>
    /// Direction of a message relative to the tester, used by address mapping and callbacks.
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Message from tester to other diagnostic entity
        /// </summary>
        Diagnostics,

        /// <summary>
        /// Message to tester from other diagnostic entity
        /// </summary>
        RemoteDiagnostics,
    }

}
