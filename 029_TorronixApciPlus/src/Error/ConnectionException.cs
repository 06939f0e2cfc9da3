using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// The connection could not be used.
    /// </summary>
    public class ConnectionException : Exception
    {
        internal ConnectionException(string message)
            : base(message)
        {
        }
    }
}
