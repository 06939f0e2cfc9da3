/*
 * Completion arguments for the event-based parameter request. The parameter results travel with
 * the base error, cancellation flag and user state, and reading them goes through the base class's
 * check.
 */
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.ParameterRequest
{
    /// <summary>
    /// Async completed arguments for <see cref="IParameterRequestCommand.ExecuteAsync"/>
    /// </summary>
    [System.Obsolete("Use ExecuteAsync() commands instead")]
    public class ParameterRequestAsyncCompletedArgs : AsyncCompletedEventArgs
    {
        private IParameterResults parameterResults;
        internal ParameterRequestAsyncCompletedArgs(IParameterResults parameterResults,
            System.Exception e, bool cancelled, object userState)
            : base(e, cancelled, userState)
        {
            this.parameterResults = parameterResults;
        }

        /// <summary>
        /// Parameter Results
        /// </summary>
        public IParameterResults ParameterResults
        {
            get { 
                    // A failed or cancelled request throws here instead of returning results that
                    // may be partial or missing.
                    RaiseExceptionIfNecessary();
                    return parameterResults;
            }
        }
    }
}
