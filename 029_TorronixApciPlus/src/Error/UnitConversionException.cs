using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// Exception thrown when a unit conversion fails.
    /// </summary>
    public class UnitConversionException : Exception
    {
        /// <summary>
        /// Wraps conversion failures in one type that callers can catch.
        /// </summary>
        internal UnitConversionException(string message) : base(message)
        {
        }

        internal UnitConversionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
