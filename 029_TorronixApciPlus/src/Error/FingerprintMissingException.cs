/*
 * Signals a missing fingerprint with a message supplied entirely by the caller.
 */
using System;

namespace Torronix.ApciPlus.Error
{
    public class FingerprintMissingException : Exception
    {
        public FingerprintMissingException(string message)
            : base(message)
        {
        }
    }
}
