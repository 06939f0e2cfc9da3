using System;

namespace Torronix.ApciPlus.Architecture.Commands.VehiclePowerStateControl
{
    /// <summary>
    /// Contains the <see cref="VehiclePowerStateControlProgress"/>
    /// </summary>
    public class VehiclePowerStateControlProgress : IProgressReport
    {
        /// <summary>
        /// The progress percent
        /// </summary>
        public int ProgressPercentage { get; }

        /// <summary>
        /// Constructs a new instance of <see cref="VehiclePowerStateControlProgress"/>
        /// </summary>
        /// <param name="progressPercentage">Progress percentage</param>
        internal VehiclePowerStateControlProgress(int progressPercentage)
        {
            // The value is stored without a range check, so nothing here keeps it between 0 and
            // 100.
            ProgressPercentage = progressPercentage;
        }
    }
}
