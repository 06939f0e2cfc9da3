using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// Exception for negative responses to ReadDataByIdentifier requests.
    /// </summary>
    public class ReadDataByIdentifierException : Exception
    {
        internal ReadDataByIdentifierException(
            IEnumerable<UInt16> requestedDids,
            NegativeResponseCode responseCode,
            string message,
            Exception innerException)
            : base(message, innerException)
        {
            // Copied into a new list, so this throws ArgumentNullException if requestedDids is
            // null, after the base constructor has already run.
            RequestedDids = new List<UInt16>(requestedDids);
            // The message is taken as given; the response code is kept only as a property and is
            // never added to the text.
            ResponseCode = responseCode;
        }

        /// <summary>
        /// List of requested DIDs.
        /// </summary>
        public List<UInt16> RequestedDids { get; private set; }
        /// <summary>
        /// The non-positive status response number.
        /// </summary>
        public NegativeResponseCode ResponseCode { get; private set; }
    }
}
