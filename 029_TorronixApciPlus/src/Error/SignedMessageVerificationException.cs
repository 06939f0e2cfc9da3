using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// Thrown when sign message fails because the input data is corrupt
    /// </summary>
    public class SignedMessageVerificationException : Exception
    {
        /// <summary>
        /// Has a fixed message and no details about which data failed.
        /// </summary>
        internal SignedMessageVerificationException()
            : base("The signed message did not pass verification.")
        {
        }
    }
}
