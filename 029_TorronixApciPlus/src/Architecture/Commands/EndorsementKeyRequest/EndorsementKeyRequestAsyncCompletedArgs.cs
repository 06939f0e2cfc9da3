using System;
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.EndorsementKeyRequest
{
    /// <summary>
    /// Class for asynchronous endorsement key request event params
    /// </summary>
    [Obsolete("Use ExecuteAsync() commands instead")]
    // ReSharper disable once ClassNeverInstantiated.Global
    public class EndorsementKeyRequestAsyncCompletedArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// Assigned once in the constructor and may be null on failure or cancellation.
        /// </summary>
        private IEndorsementKeyResult result;

        /// <summary>
        /// Initializes a new instance of the EndorsementKeyRequestAsyncCompletedArgs class
        /// </summary>
        internal EndorsementKeyRequestAsyncCompletedArgs(IEndorsementKeyResult result, Exception e, bool cancelled,
            object userState)
            : base(e, cancelled, userState)
        {
            this.result = result;
        }

        /// <summary>
        /// Gets the endorsement key result
        /// </summary>
        public IEndorsementKeyResult Result
        {
            // The endorsement key result is only handed out after a successful completion.
            get
            {
                // Throws if the request was cancelled or failed, so handlers should check Error
                // and Cancelled first.
                RaiseExceptionIfNecessary();
                return result;
            }
        }
    }
}
