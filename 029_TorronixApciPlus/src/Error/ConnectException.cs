using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// Connecting to the adapter failed.
    /// </summary>
    public class ConnectException : Exception
    {
        internal ConnectException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// A null innerException gives the message "Connect failed: " with nothing after it.
        /// </summary>
        internal ConnectException(Exception innerException)
            : base(string.Format("Connect failed: {0}", innerException?.Message), innerException)
        {
        }
    }
}
