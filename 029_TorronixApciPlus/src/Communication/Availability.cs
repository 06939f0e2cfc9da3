namespace Torronix.ApciPlus.Communication
{
    /// <summary>
    /// Information about the availability of the adapter, if can be used for diagnostics or not
    /// </summary>
    public enum Availability
    {
        /// <summary>
        /// Adapter is available for diagnostics.
        /// </summary>
        Available,

        /// <summary>
        /// Adapter is not available, detected some error (e.g. lost ethernet connection)
        /// </summary>
        Unavailable,

        /// <summary>
        /// Adapter is busy and currently does not accept new connection.
        /// </summary>
        Busy
    }
}
