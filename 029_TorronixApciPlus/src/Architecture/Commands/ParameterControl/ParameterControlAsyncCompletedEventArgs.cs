/*
 * Carries the outcome of an event-based asynchronous parameter control run to completion handlers.
 * It holds the control results next to the error, cancellation flag and user state kept by
 * AsyncCompletedEventArgs.
 */
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.ParameterControl
{
    /// <summary>
    /// ParameterControlAsyncCompletedEventArgs
    /// </summary>
    [System.Obsolete("Use ExecuteAsync() commands instead")]
    public class ParameterControlAsyncCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly IParameterControlResults results;
        internal ParameterControlAsyncCompletedEventArgs(IParameterControlResults results,
            System.Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            this.results = results;
        }

        /// <summary>
        /// ParameterControlResults
        /// </summary>
        public IParameterControlResults Results
        {
            get {
                // Throws before returning anything when the run failed or was cancelled. Results
                // can therefore be read only after a successful completion.
                RaiseExceptionIfNecessary();
                return results; 
            }
        }

    }
}
