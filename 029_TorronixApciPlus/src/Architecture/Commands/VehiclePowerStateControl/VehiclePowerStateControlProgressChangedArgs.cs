/*
 * Progress report for vehicle power state control, holding only a percentage and user state.
 */
using System.ComponentModel;

namespace Torronix.ApciPlus.Architecture.Commands.VehiclePowerStateControl 
{
    public class VehiclePowerStateControlProgressChangedArgs : ProgressChangedEventArgs
    {
        internal VehiclePowerStateControlProgressChangedArgs(int progressPercentage, object userState) : base(progressPercentage, userState)
        {}
    }
}
