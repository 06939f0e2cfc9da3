using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// Exception thown when requested data value is not available.
    /// </summary>
    public class UnavailableDateException : Exception
    {
        /// <summary>
        /// Constructs a new instance of the <see cref="UnavailableDateException" />.
        /// </summary>
        /// <param name="text">The execption text.</param>
        public UnavailableDateException(string text)
            : base(text)
        {
        }
    }
}
