/*
 * Delivers prefailed DTC request results to completion handlers, with the error, cancellation flag
 * and user state held by the base class.
 */
using System;
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.Fault
{
    /// <summary>
    /// Class storing prefailed DTCs request event params.
    /// </summary>
    [Obsolete("Use ExecuteAsync() commands instead")]
    public class PrefailedDtcsRequestAsyncCompletedArgs : AsyncCompletedEventArgs
    {
        private readonly IPrefailedDtcsResults result;

        internal PrefailedDtcsRequestAsyncCompletedArgs(IPrefailedDtcsResults result, Exception exception, bool cancelled,
                                              object userState)
            : base(exception, cancelled, userState)
        {
            this.result = result;
        }

        public IPrefailedDtcsResults Result
        {
            get
            {
                // If Error is set, this throws a TargetInvocationException wrapping it; if
                // Cancelled is true, it throws an InvalidOperationException; only otherwise is the
                // stored result returned.
                RaiseExceptionIfNecessary();
                return result;
            }
        }

    }
}
