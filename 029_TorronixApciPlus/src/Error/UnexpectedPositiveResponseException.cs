using System;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// Exception class to signal that a positive response was not received (<see cref="ServiceIdentifier.NegativeResponseserviceIdentifier"/>).
    /// </summary>
    public class UnexpectedPositiveResponseException : Exception
    {
        internal UnexpectedPositiveResponseException(ServiceIdentifier serviceRequest, ServiceIdentifier receivedResponse, ServiceIdentifier expectedResponse, byte expectedNrc)
            : base(CreateMessage(serviceRequest, receivedResponse, expectedResponse, expectedNrc))
        {
            ServiceRequest = serviceRequest;
            ReceivedResponse = receivedResponse;
            ExpectedResponse = expectedResponse;
            ExpectedNrc = expectedNrc;
        }

        private static string CreateMessage(ServiceIdentifier serviceRequest, ServiceIdentifier receivedResponse, ServiceIdentifier expectedResponse, byte expectedNrc)
        {
            string msg = string.Format(
                "Unexpected service response {0} (0x{1:X2}) received to request {2} (0x{3:X2}). Expected response: {4} (0x{5:X2}).",
                receivedResponse, (byte)receivedResponse,
                serviceRequest, (byte)serviceRequest,
                expectedResponse, (byte)expectedResponse);
            // The NRC is added only when a negative response was expected; otherwise ExpectedNrc
            // is ignored in the message.
            if (expectedResponse == ServiceIdentifier.NegativeResponseserviceIdentifier)
            {
                // Uppercase hex with two digits, e.g. 0x7F.
                msg += string.Format(" Expected NRC: 0x{0:X2}", expectedNrc);
            }
            return msg;
        }

        /// <summary>
        /// The request service ID.
        /// </summary>
        public ServiceIdentifier ServiceRequest { get; private set; }
        /// <summary>
        /// The received response service ID.
        /// </summary>
        public ServiceIdentifier ReceivedResponse { get; private set; }
        /// <summary>
        /// Indicates which service was expected as response.
        /// </summary>
        public ServiceIdentifier ExpectedResponse { get; private set; }
        /// <summary>
        /// Indicates which NRC is expected if/when ExpectedResponse is <see cref="ServiceIdentifier.NegativeResponseserviceIdentifier"/>.
        /// </summary>
        public byte ExpectedNrc { get; private set; }
    }
}
