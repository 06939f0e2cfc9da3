using System;
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.FileTransfer
{
    /// <summary>
    /// Class for asynchronous file transfer event params.
    /// </summary>
    [Obsolete("Use ExecuteAsync() commands instead")]
    public class FileTransferAsyncCompletedArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// May be null after failure or cancellation, and is exposed only via the checked getter.
        /// </summary>
        private readonly IFileTransferResults results;

        /// <summary>
        /// Initializes a new instance of the FileTransferAsyncCompletedArgs class
        /// </summary>
        internal FileTransferAsyncCompletedArgs(IFileTransferResults results, Exception exception, bool cancelled,
                                               object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <summary>
        /// Gets the file transfer results.
        /// </summary>
        public IFileTransferResults Results
        {
            // File transfer results are only readable after a successful completion.
            get
            {
                // Throws InvalidOperationException when cancelled, and TargetInvocationException
                // wrapping Error on failure.
                RaiseExceptionIfNecessary();
                return results;
            }
        }
    }
}
