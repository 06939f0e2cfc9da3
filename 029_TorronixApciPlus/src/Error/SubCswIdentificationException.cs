using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// Exception thrown from ISubCswIdentification when the subCsw could not be identified or the selected information is not available.
    /// </summary>
    public class SubCswIdentificationException : Exception
    {
        /// <summary>
        /// Constructs the exception with message and inner exception.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="innerException">Exception leading to this exception.</param>
        public SubCswIdentificationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Constructs the exception with message.
        /// </summary>
        /// <param name="message">Message.</param>
        public SubCswIdentificationException(string message)
            : base(message)
        {
        }
    }
}
