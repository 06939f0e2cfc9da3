/*
 * Holds vehicle fault clearing results for completion handlers; the field is readonly, so the
 * result set at construction cannot change afterwards.
 */
using System;
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.Fault
{
    /// <summary>
    /// VehicleFaultClearingAsyncCompletedArgs
    /// </summary>
    [Obsolete("Use ExecuteAsync() commands instead")]
    public class VehicleFaultClearingAsyncCompletedArgs : AsyncCompletedEventArgs
    {
        private readonly IFaultClearingResults result;

        internal VehicleFaultClearingAsyncCompletedArgs(IFaultClearingResults result, Exception exception, bool cancelled,
                                              object userState)
            : base(exception, cancelled, userState)
        {
            this.result = result;
        }

        public IFaultClearingResults Result
        {
            get
            {
                // Reading Result after a failed or cancelled run throws from the base class
                // instead of returning the stored value, so handlers should check Error and
                // Cancelled first.
                RaiseExceptionIfNecessary();
                return result;
            }
        }

    }
}
