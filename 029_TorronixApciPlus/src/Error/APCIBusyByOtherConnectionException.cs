using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// The APCI communication is in use by another connection.
    /// </summary>
    public class APCIBusyByOtherConnectionException : Exception
    {
        internal APCIBusyByOtherConnectionException()
            : base("The APCI communication is busy with another connection.")
        {
        }
    }
}
