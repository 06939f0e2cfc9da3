namespace Torronix.ApciPlus.Architecture.Commands.Fault
{
    /// <summary>
    /// Represents an intermediate status report of a fault clearing process.
    /// </summary>
    public class VehicleFaultClearingProgress : IProgressReport
    {
        /// <summary>
        /// Initializes a new FaultClearingProgress instance.
        /// </summary>
        /// <param name="progressPercentage">Progress expressed as percent.</param>
        internal VehicleFaultClearingProgress(int progressPercentage)
        {
            // Only a percentage is reported; no per-node detail travels with this report.
            this.ProgressPercentage = progressPercentage;
        }

        
        
        /// <summary>
        /// Progress, expressed as percent.
        /// </summary>
        public int ProgressPercentage { get; }
    }
}
