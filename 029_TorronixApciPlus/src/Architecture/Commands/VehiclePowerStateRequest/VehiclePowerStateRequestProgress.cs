using System;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.VehiclePowerStateRequest
{
    /// <summary>
    /// Contains the <see cref="VehiclePowerStateRequestProgress"/>
    /// </summary>
    public class VehiclePowerStateRequestProgress : IProgressReport
    {
        /// <summary>
        /// The progress percent
        /// </summary>
        public int ProgressPercentage { get; }

        /// <summary>
        /// Shows the vehicle power state
        /// </summary>
        public IVehiclePowerStateResult VehiclePowerState { get; }

        /// <summary>
        /// Constructs a new instance of <see cref="VehiclePowerStateRequestProgress"/>
        /// </summary>
        /// <param name="vehiclePowerState">Vehicle power state</param>
        /// <param name="progressPercentage">Progress percentage</param>
        internal VehiclePowerStateRequestProgress(IVehiclePowerStateResult vehiclePowerState, int progressPercentage)
        {
            // The percentage is not range-checked, and the power state may be null.
            ProgressPercentage = progressPercentage;
            VehiclePowerState = vehiclePowerState;
        }
    }
}
