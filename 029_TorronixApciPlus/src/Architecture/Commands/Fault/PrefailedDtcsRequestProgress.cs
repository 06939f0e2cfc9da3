using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Commands.Fault
{
    /// <summary>
    /// Represents an intermediate status report of a prefailed dtc request.
    /// </summary>
    public class PrefailedDtcsRequestProgress : IProgressReport
    {
        /// <summary>
        /// Initializes a new PrefailedDtcsRequestProgress instance.
        /// </summary>
        /// <param name="percentage"></param>
        internal PrefailedDtcsRequestProgress(int percentage)
        {
            // Carries only a percentage; no fault data is attached to this report.
            this.ProgressPercentage = percentage;
        }
        
        
        /// <summary>
        /// Current progress expressed as percent (100% is equal to 100).
        /// </summary>
        public int ProgressPercentage { get; }
    }
}
