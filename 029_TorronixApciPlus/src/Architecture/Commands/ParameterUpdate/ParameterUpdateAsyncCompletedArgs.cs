/*
 * Completion arguments for the event-based parameter update. They pair the update results with the
 * error, cancellation flag and user state kept by AsyncCompletedEventArgs.
 */
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.ParameterUpdate
{
    [System.Obsolete("Use ExecuteAsync() commands instead")]
    public class ParameterUpdateAsyncCompletedArgs : AsyncCompletedEventArgs
    {
        private IParameterUpdateResults resultResults;
        internal ParameterUpdateAsyncCompletedArgs(IParameterUpdateResults resultResults,
            System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.resultResults = resultResults;
        }

        public IParameterUpdateResults ResultResults
        {
            get {
                // Throws when Error is set or Cancelled is true, so the update results are
                // returned only for a completed run.
                RaiseExceptionIfNecessary();
                return resultResults; 
            }
        }
    }
}
