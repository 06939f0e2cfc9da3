using System;

namespace Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer
{
    /// <summary>
    /// Result class returned by RequestAsync functions on complete task.
    /// Check the information in this class to find out result of the RequestAsync.
    /// </summary>
    public class RequestResult
    {
        /// <summary>
        /// Success result; Exception stays null so callers can test TransferStatus alone.
        /// </summary>
        internal RequestResult()
        {
            TransferStatus = TransferStatus.Complete;
            Exception = null; //Do not create an exception just assign null.
        }

        /// <summary>
        /// Failure result; the exception carries the cause.
        /// </summary>
        internal RequestResult(Exception exception)
        {
            TransferStatus = TransferStatus.NotComplete;
            Exception = exception;
        }

        /// <summary>
        /// Reflects success of data transfer.
        /// </summary>
        public TransferStatus TransferStatus { get; }

        /// <summary>
        /// IF TranferStatus == NotComplete then exception contains further information
        /// else return null.
        /// </summary>
        public Exception Exception { get; }
    }
}
