using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// The software needs a data stream source and none has been given.
    /// </summary>
    public class DataStreamSourceMissingException : Exception
    {
        internal DataStreamSourceMissingException()
            : base("No data stream source has been given.")
        {
        }
    }
}
