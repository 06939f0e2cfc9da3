namespace Torronix.ApciPlus.Architecture.Commands.Fault
{
    using System.Collections.Generic;
    using Torronix.ApciPlus.Architecture.Entities;

    /// <summary>
    /// Represents an intermediate status report of a trailer fault request.
    /// </summary>
    public class TrailerFaultRequestProgress : IProgressReport
    {
        /// <summary>
        /// Initializes a new FaultRequestProgress instance.
        /// </summary>
        /// <param name="faults"></param>
        /// <param name="progressPercentage">Progress expressed as percent.</param>
        internal TrailerFaultRequestProgress(IList<IFault> faults, int progressPercentage)
        {
            // Same as the vehicle fault report: Faults may be null when the request failed.
            this.ProgressPercentage = progressPercentage;
            this.Faults = faults;
        }
        
        
        /// <summary>
        /// Progress, expressed as percent.
        /// </summary>
        public int ProgressPercentage { get; }


        /// <summary>
        /// List of faults received so far. Can be null if request was
        /// not successful.
        /// </summary>
        public IList<IFault> Faults { get; }
    }
}
