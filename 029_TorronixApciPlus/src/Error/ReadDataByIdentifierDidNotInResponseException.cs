using System;
using System.Collections.Generic;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// Exception class to signal DID not found in the node response.
    /// </summary>
    public class ReadDataByIdentifierDidNotInResponseException : Exception
    {
        /// <summary>
        /// Constructs a ReadDataByIdentifierDidNotInResponseException.
        /// </summary>
        /// <param name="requestedDids">List of requested DIDs.</param>
        /// <param name="missingDid">The missing DID.</param>
        public ReadDataByIdentifierDidNotInResponseException(IEnumerable<UInt16> requestedDids, UInt16 missingDid)
            : base(CreateMessage(missingDid))
        {
            // The requested DIDs are copied into a new list, so later changes to the caller's
            // sequence do not show here; a null sequence throws ArgumentNullException from the
            // constructor.
            RequestedDids = new List<UInt16>(requestedDids);
            MissingDid = missingDid;
        }

        private static string CreateMessage(UInt16 did)
        {
            // Formats the DID as four lowercase hex digits, e.g. 61840 becomes "f190", with no 0x
            // prefix.
            return string.Format("DID {0:x4} not included in node response.", did);
        }

        /// <summary>
        /// List of requested DIDs.
        /// </summary>
        public List<UInt16> RequestedDids { get; private set; }
        /// <summary>
        /// The missing DID.
        /// </summary>
        public UInt16 MissingDid { get; private set; }
    }
}
