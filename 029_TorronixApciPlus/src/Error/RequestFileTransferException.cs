using System;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// Exception base class for RequestDownload/RequestUpload errors.
    /// </summary>
    public abstract class RequestFileTransferException : Exception
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="modeOfOperation">The requested modeOfOperation.</param>
        /// <param name="message">The exception message.</param>
        protected RequestFileTransferException(ModeOfOperation modeOfOperation, string message)
            : base(message)
        {
            // Set once here; derived classes add their own mismatch details on top of this.
            ModeOfOperation = modeOfOperation;
        }

        /// <summary>
        /// Message representing RequestFileTransfer details.
        /// </summary>
        /// <param name="modeOfOperation">The requested modeOfOperation.</param>
        protected static string GetBaseMessage(ModeOfOperation modeOfOperation)
        {
            // Shared prefix for the derived messages, so every file-transfer error starts with the
            // same "ISO 14229 RequestFileTransfer(mode)" text.
            return $"ISO 14229 RequestFileTransfer({modeOfOperation})";
        }

        /// <summary>
        /// The requested modeOfOperation.
        /// </summary>
        public ModeOfOperation ModeOfOperation { get; private set; }
    }

    /// <summary>
    /// Exception for RequestDownload/RequestUpload modeOfOperation mismatch.
    /// </summary>
    public class ModeOfOperationMismatchException : RequestFileTransferException
    {
        internal ModeOfOperationMismatchException(
            ModeOfOperation modeOfOperation,
            ModeOfOperation responseModeOfOperation)
            : base(modeOfOperation, GetMessage(modeOfOperation, responseModeOfOperation))
        {
            // The requested mode goes to the base class and the responded mode is kept here, so
            // callers can compare both.
            ResponseModeOfOperation = responseModeOfOperation;
        }

        private static string GetMessage(ModeOfOperation modeOfOperation, ModeOfOperation respondedModeOfOperation)
        {
            // Only the responded mode is spelled out; the requested mode shows up only through the
            // prefix.
            return string.Format("{0}: Unexpected response modeOfOperation = {1}.",
                                 GetBaseMessage(modeOfOperation),
                                 respondedModeOfOperation);
        }

        /// <summary>
        /// The modeOfOperation of the received response.
        /// </summary>
        public ModeOfOperation ResponseModeOfOperation { get; private set; }
    }

    /// <summary>
    /// Exception for RequestDownload/RequestUpload dataFormatIdentifier mismatch.
    /// </summary>
    public class DataFormatIdentifierMismatchException : RequestFileTransferException
    {
        internal DataFormatIdentifierMismatchException(
            ModeOfOperation modeOfOperation,
            byte expectedDataFormatIdentifier,
            byte actualDataFormatIdentifier)
            : base(modeOfOperation, GetMessage(modeOfOperation, expectedDataFormatIdentifier, actualDataFormatIdentifier))
        {
            // Both bytes are kept so callers can compare them without parsing the message.
            ExpectedDataFormatIdentifier = expectedDataFormatIdentifier;
            ActualDataFormatIdentifier = actualDataFormatIdentifier;
        }

        private static string GetMessage(ModeOfOperation modeOfOperation, byte expextedDataFormatIdentifier, byte actualDataFormatIdentifier)
        {
            // The argument order is actual before expected, e.g. actual 0x11 and expected 0x00
            // read "= 0x11 (expected = 0x00)".
            return string.Format("{0}: Unexpected response dataFormatIdentifier = 0x{1:x2} (expected = 0x{2:x2}).",
                                 GetBaseMessage(modeOfOperation),
                                 actualDataFormatIdentifier,
                                 expextedDataFormatIdentifier);
        }

        /// <summary>
        /// The expected dataFormatIdentifier.
        /// </summary>
        public byte ExpectedDataFormatIdentifier { get; private set; }

        /// <summary>
        /// The dataFormatIdentifier of the received response.
        /// </summary>
        public byte ActualDataFormatIdentifier { get; private set; }
    }
}
