using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// A data update package could not be applied.
    /// </summary>
    public class DataUpdatePackageException : Exception
    {
        internal DataUpdatePackageException(string message, Exception? innerException = null)
            : base(message, innerException)
        {
        }
    }
}
