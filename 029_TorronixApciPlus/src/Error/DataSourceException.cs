using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// A data source failed.
    /// </summary>
    public class DataSourceException : Exception
    {
        internal DataSourceException(string message, Exception? innerException = null)
            : base(message, innerException)
        {
        }
    }
}
