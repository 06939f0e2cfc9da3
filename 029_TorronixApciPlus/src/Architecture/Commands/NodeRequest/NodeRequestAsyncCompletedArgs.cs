using System;
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.NodeRequest
{
    /// <summary>
    /// Class for asynchronous node request event params.
    /// </summary>
    [Obsolete("Use ExecuteAsync() commands instead")]
    public class NodeRequestAsyncCompletedArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// Stored exactly as passed in. It may be null when an exception or cancellation ended the
        /// request.
        /// </summary>
        private readonly INodeResults nodeResults;

        /// <summary>
        /// Initializes a new instance of the NodeRequestAsyncCompletedArgs class
        /// </summary>
        /// <param name="nodeResults"></param>
        /// <param name="exception"></param>
        /// <param name="cancelled"></param>
        /// <param name="userState"></param>
        internal NodeRequestAsyncCompletedArgs(INodeResults nodeResults, Exception exception, bool cancelled,
                                               object userState)
            : base(exception, cancelled, userState)
        {
            this.nodeResults = nodeResults;
        }

        /// <summary>
        /// Gets the node results.
        /// </summary>
        public INodeResults NodeResults
        {
            // Accessing the node results checks completion state first.
            get
            {
                // A set Error is rethrown wrapped in TargetInvocationException, and cancellation
                // throws InvalidOperationException.
                RaiseExceptionIfNecessary();
                return nodeResults;
            }
        }
    }
}
