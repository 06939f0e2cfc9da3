using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// Exception class used when serialnumber has wrong format.
    /// </summary>
    public class SerialNumberValidationException : StringValueValidationException
    {
        /// <summary>
        /// Returns the serial number that failed validation.
        /// </summary>
        public string SerialNumber { get { return value; } }

        /// <summary>
        /// The name passed here ends up in the message text "is not a valid serial number".
        /// </summary>
        internal SerialNumberValidationException(string serialNumber)
            : base("serial number", serialNumber)
        {
        }
    }
}
