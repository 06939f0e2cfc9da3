/*
 * Signals an operation that did not run. The parameterless constructor supplies a fixed text; the
 * others take caller text and an optional inner exception.
 */
using System;

namespace Torronix.ApciPlus.Error
{
    public class NotExecutedException : Exception
    {
        internal NotExecutedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        internal NotExecutedException(string message)
            : base(message)
        {
        }

        internal NotExecutedException()
            : base("The operation was not executed.")
        {
        }
    }
}
