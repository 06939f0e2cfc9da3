/*
 * Exception for failures inside the library. As an internal class, it can only be caught by
 * outside code as a plain Exception.
 */
using System;

namespace Torronix.ApciPlus.Error
{
    internal class InternalAPCIPlusException : Exception
    {
        public InternalAPCIPlusException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public InternalAPCIPlusException(string message) : base(message)
        {
        }
    }
}
