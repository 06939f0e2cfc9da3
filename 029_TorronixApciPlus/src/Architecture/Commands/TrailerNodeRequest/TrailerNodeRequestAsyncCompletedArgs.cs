/*
 * Completion arguments for an event-based trailer node request. They keep the trailer node results
 * with the error, cancellation flag and user state stored by AsyncCompletedEventArgs, and expose
 * those results only through the base class's check.
 */
using System;
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.TrailerNodeRequest
{
    /// <summary>
    /// TrailerNodeRequest Async complete event args
    /// </summary>
    [System.Obsolete("Use ExecuteAsync() commands instead")]
    public class TrailerNodeRequestAsyncCompletedArgs : AsyncCompletedEventArgs
    {
        private ITrailerNodeResults trailerNodeResults;

        internal TrailerNodeRequestAsyncCompletedArgs(ITrailerNodeResults trailerNodeResults, Exception exception,bool cancelled,object userState)
            : base(exception, cancelled, userState)
        {
            this.trailerNodeResults = trailerNodeResults;
        }


        /// <summary>
        /// Trailer Node Results
        /// </summary>
        public ITrailerNodeResults TrailerNodeResults
        {
                get
                {
                    // Throws when the request failed or was cancelled instead of returning trailer
                    // node results.
                    RaiseExceptionIfNecessary();
                    return trailerNodeResults;
                }
        }
    }
}
