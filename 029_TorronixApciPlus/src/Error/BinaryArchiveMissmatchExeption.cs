using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// The binary archive does not match the software description.
    /// </summary>
    public class BinaryArchiveMissmatchExeption : Exception
    {
        internal BinaryArchiveMissmatchExeption(string message)
            : base(message)
        {
        }
    }
}
