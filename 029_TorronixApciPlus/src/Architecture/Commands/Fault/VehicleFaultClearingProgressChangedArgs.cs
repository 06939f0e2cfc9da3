using System.ComponentModel;

namespace Torronix.ApciPlus.Architecture.Commands.Fault
{
    /// <summary>
    /// Class storing fault clearing progress event params.
    /// </summary>
    public class VehicleFaultClearingProgressChangedArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the VehicleFaultClearingProgressChangedArgs class.
        /// </summary>
        internal VehicleFaultClearingProgressChangedArgs(int progressPercentage, object userState)
            : base(progressPercentage, userState)
        { }
    }
}
