/*
 * Reports an invalid fingerprint date and keeps the raw bytes. This byte array Data hides the
 * inherited Exception.Data dictionary.
 */
using System;

namespace Torronix.ApciPlus.Error
{
    public class InvalidFingerprintDateException : Exception
    {
        public InvalidFingerprintDateException(string text, Exception innerException, byte[] data)
            : base(text, innerException)
        { Data = data; }

        public byte[] Data { get; set; }
    }
}
