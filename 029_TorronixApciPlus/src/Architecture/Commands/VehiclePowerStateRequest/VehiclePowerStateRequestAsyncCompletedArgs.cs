/*
 * Completion arguments for an event-based vehicle power state request. They hold the power state
 * result with the error, cancellation flag and user state stored by the base class.
 */
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.VehiclePowerStateRequest
{
    [System.Obsolete("Use ExecuteAsync() commands instead")]
    public class VehiclePowerStateRequestAsyncCompletedArgs : AsyncCompletedEventArgs
    {
        private readonly IVehiclePowerStateResult vehiclePowerStateResult;
        internal VehiclePowerStateRequestAsyncCompletedArgs(IVehiclePowerStateResult vehiclePowerStateResult,
                                                            System.Exception e, bool cancelled, object userState)
            : base(e, cancelled, userState)
        {
            this.vehiclePowerStateResult = vehiclePowerStateResult;
        }

        public IVehiclePowerStateResult VehiclePowerStateResult
        {
            get
            {
                // Throws for a failed or cancelled request before the power state result is
                // returned.
                RaiseExceptionIfNecessary();
                return vehiclePowerStateResult;
            }
        }
    }
}
