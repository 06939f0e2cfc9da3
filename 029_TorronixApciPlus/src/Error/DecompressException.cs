using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// Compressed data could not be decompressed.
    /// </summary>
    public class DecompressException : Exception
    {
        internal DecompressException(string message, Exception? innerException = null)
            : base(message, innerException)
        {
        }
    }
}
