using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// The bus speed could not be changed.
    /// </summary>
    public class BusSpeedChangeException : Exception
    {
        internal BusSpeedChangeException(string message)
            : base(message)
        {
        }
    }
}
