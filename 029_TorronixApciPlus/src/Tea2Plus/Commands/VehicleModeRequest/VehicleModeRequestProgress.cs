using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Tea2Plus.Results;

namespace Torronix.ApciPlus.Tea2Plus.Commands.VehicleModeRequest
{
    /// <summary>
    /// The VehicleModeRequest command progress.
    /// </summary>
    /// <remarks>
    /// The progress automatically updates the results. Use <see cref="VehicleModes"/>    
    /// to get the updated results during progress.
    /// </remarks>
    public class VehicleModeRequestProgress : IProgressReport
    {
        /// <summary>
        /// Gets the progress percentage.
        /// </summary>
        public int ProgressPercentage { get; }

        /// <summary>
        /// Gets the executed request latest result.
        /// </summary>
        /// <remarks>
        /// This can be used to fetch the results during progress. Since further processing in progress
        /// can't be done the returned results are weighted as much as the progress reached,
        /// that is, not ready.
        /// </remarks>
        public IList<VehicleModeResult> VehicleModes { get; }

        /// <summary>
        /// The list is stored as given, not copied, so it reflects the results as they stood when
        /// this report was made.
        /// </summary>
        internal VehicleModeRequestProgress(IList<VehicleModeResult> vehicleModes, int progressPercentage)
        {
            this.ProgressPercentage = progressPercentage;
            this.VehicleModes = vehicleModes;
        }
    }
}
