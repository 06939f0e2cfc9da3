/*
 * Carries the outcome of an event-based fault clearing run to completion handlers, pairing the
 * results with the error, cancellation flag and user state held by the base class.
 */
using System;
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.Fault
{
    /// <summary>
    /// FaultClearingAsyncCompletedArgs
    /// </summary>
    [Obsolete("Use ExecuteAsync() commands instead")]
    public class FaultClearingAsyncCompletedArgs : AsyncCompletedEventArgs
    {

        private IFaultClearingResults result;

        internal FaultClearingAsyncCompletedArgs(IFaultClearingResults result, Exception exception, bool cancelled,
                                              object userState)
            : base(exception, cancelled, userState)
        {
            this.result = result;
        }

        public IFaultClearingResults Result
        {
            get
            {
                // Throws when the run failed or was cancelled, so a handler only receives results
                // from a finished run.
                RaiseExceptionIfNecessary();
                return result;
            }
        }

    }
}
