using System;
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.BroadcastControl
{
    /// <summary>
    /// Class for asynchronous broadcast control event params
    /// </summary>
    [Obsolete("Use ExecuteAsync() commands instead")]
    public class BroadcastControlAsyncCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// Internal, so only the library raises this completion event.
        /// </summary>
        internal BroadcastControlAsyncCompletedEventArgs(IBroadcastControlResults broadcastControlResults, Exception error,
            bool cancelled, object userState) : base(error, cancelled, userState)
        {
            // Reading this property does not call RaiseExceptionIfNecessary. Callers must check
            // Error and Cancelled themselves before using the results.
            BroadcastControlResults = broadcastControlResults;
        }

        /// <summary>
        /// Stores the broadcast control results
        /// </summary>
        public IBroadcastControlResults BroadcastControlResults { get; private set; }
    }
}
