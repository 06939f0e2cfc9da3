using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// A data stream's length is needed but the stream does not tell it.
    /// </summary>
    public class DataStreamUnknownLengthException : Exception
    {
        internal DataStreamUnknownLengthException()
            : base("The length of the data stream is unknown.")
        {
        }

        internal DataStreamUnknownLengthException(string message)
            : base(message)
        {
        }
    }
}
