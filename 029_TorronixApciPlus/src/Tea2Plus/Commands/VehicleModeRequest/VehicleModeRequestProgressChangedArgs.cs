/*
 * Progress arguments for a vehicle mode request that also carry a list of vehicle mode results.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Tea2Plus.Results;

/// <include file="Documentation/ProjectDocumentation.xml" path="ProjectDocumentation/VehicleModeRequestProgressChangedArgs/*" />
namespace Torronix.ApciPlus.Tea2Plus.Commands.VehicleModeRequest
{
    /// <summary>
    /// Arguments for VehicleModeRequestProgressChangedArgs.
    /// </summary>
    public class VehicleModeRequestProgressChangedArgs : global::System.ComponentModel.ProgressChangedEventArgs
    {
        /// <summary>
        /// The same list instance the constructor received. It is stored, not copied, so later
        /// changes made by the sender show through here.
        /// </summary>
        public IList<VehicleModeResult> VehicleModes { get; }

        internal VehicleModeRequestProgressChangedArgs(IList<VehicleModeResult> vehicleModes,
            int progressPercentage, object userState) : base(progressPercentage, userState)
        {
            VehicleModes = vehicleModes;
        }
    }
}
