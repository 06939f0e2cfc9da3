using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// Signals unexpected response from node.
    /// </summary>
    public class UnexpectedDidException : Exception
    {
        /// <summary>
        /// Constructs an UnexpectedDidException.
        /// </summary>
        /// <param name="did">The DID.</param>
        /// <param name="responseData">The response.</param>
        /// <param name="currentIndex">The current index.</param>
        /// <param name="problem">The nature of the problem.</param>
        /// <param name="innerException">The wrapped exception.</param>
        public UnexpectedDidException(DataIdentifier did, byte[] responseData, int currentIndex, string problem, Exception? innerException = null)
            : base(CreateMessage(did, problem), innerException)
        {
            // The response array is kept by reference, so later changes to the buffer show up in
            // ResponseData.
            UnexpectedDid = did;
            ResponseData = responseData;
            CurrentIndex = currentIndex;
        }

        /// <summary>
        /// Constructs an UnexpectedDidException.
        /// </summary>
        /// <param name="did">The DID.</param>
        /// <param name="responseData">The response.</param>
        /// <param name="currentIndex">The current index.</param>
        /// <param name="problem">The nature of the problem.</param>
        /// <param name="innerException">The wrapped exception.</param>
        public UnexpectedDidException(UInt16 did, byte[] responseData, int currentIndex, string problem, Exception? innerException = null)
            : base(CreateMessage((DataIdentifier)did, problem), innerException)
        {
            // The raw value is cast to the enum even if it has no named member; the message then
            // prints the number for the name.
            UnexpectedDid = (DataIdentifier)did;
            ResponseData = responseData;
            CurrentIndex = currentIndex;
        }

        /// <summary>
        /// Constructs an UnexpectedDidException.
        /// </summary>
        /// <param name="did">The DID.</param>
        /// <param name="responseData">The response.</param>
        /// <param name="currentIndex">The current index.</param>
        /// <param name="requestedDids">The list of requested DIDs.</param>
        /// <param name="problem">The nature of the problem.</param>
        /// <param name="innerException">The wrapped exception.</param>
        public UnexpectedDidException(UInt16 did, byte[] responseData, int currentIndex, IEnumerable<UInt16> requestedDids, string problem, Exception? innerException = null)
            : base(CreateMessage((DataIdentifier)did, problem), innerException)
        {
            // Only this constructor fills RequestedDids; in the others it stays null.
            UnexpectedDid = (DataIdentifier)did;
            ResponseData = responseData;
            CurrentIndex = currentIndex;
            // A null requestedDids throws ArgumentNullException here.
            RequestedDids = new List<UInt16>(requestedDids);
        }


        private static string CreateMessage(DataIdentifier did, string message)
        {
            // The caller's problem text comes first, then the DID by name and as four hex digits,
            // e.g. "Bad length. DID: X (0x1234)."
            return string.Format("{0} DID: {1} (0x{2:x4}).", message, did, (ushort)did);
        }

        /// <summary>
        /// The DID of concern.
        /// </summary>
        public DataIdentifier UnexpectedDid { get; private set; }
        /// <summary>
        /// The raw response data.
        /// </summary>
        public byte[] ResponseData { get; private set; }
        /// <summary>
        /// The place in the response buffer where the problem was found.
        /// </summary>
        public int CurrentIndex { get; private set; }
        /// <summary>
        /// The request DIDs.
        /// </summary>
        public List<ushort> RequestedDids { get; private set; }
    }
}
