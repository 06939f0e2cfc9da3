/*
 * Completion arguments for the event-based vehicle parameter update. They wrap the vehicle-wide
 * results together with the error, cancellation flag and user state held by the base class.
 */
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.ParameterUpdate
{
    [System.Obsolete("Use ExecuteAsync() commands instead")]
    public class VehicleUpdateAsyncCompletedEventArgs : AsyncCompletedEventArgs
    {
        private IVehicleParameterUpdateResults result;
        
        internal VehicleUpdateAsyncCompletedEventArgs(IVehicleParameterUpdateResults result, System.Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            this.result = result;
        }

        public IVehicleParameterUpdateResults Result
        {
            get
            {
                // Throws for a failed or cancelled update before handing out the results.
                RaiseExceptionIfNecessary();
                return result;
            }
        }
    }
}
