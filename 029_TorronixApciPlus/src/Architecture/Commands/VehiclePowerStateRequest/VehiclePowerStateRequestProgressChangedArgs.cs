/*
 * Progress report for a vehicle power state request that can carry an interim power state result
 * along with the percentage and user state.
 */
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.VehiclePowerStateRequest
{
    public class VehiclePowerStateRequestProgressChangedArgs : ProgressChangedEventArgs
    {
        internal VehiclePowerStateRequestProgressChangedArgs(IVehiclePowerStateResult vehiclePowerState, int progressPercentage, object userState) : base(progressPercentage, userState)
        {
            // Holds the reference to the result object the raiser passed in.
            VehiclePowerState = vehiclePowerState;
        }

        /// <summary>
        /// Vehicle Power State
        /// </summary>
        public IVehiclePowerStateResult VehiclePowerState { get; }
    }
}
