using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// A data stream named in the software was not found.
    /// </summary>
    public class DataStreamNotFoundException : Exception
    {
        internal DataStreamNotFoundException(string message)
            : base(message)
        {
        }
    }
}
