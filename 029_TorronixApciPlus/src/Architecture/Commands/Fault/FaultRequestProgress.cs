namespace Torronix.ApciPlus.Architecture.Commands.Fault
{
    using System.Collections.Generic;
    using Torronix.ApciPlus.Architecture.Entities;

    /// <summary>
    /// Represents an intermediate status report of a fault request.
    /// </summary>
    public class FaultRequestProgress : IProgressReport
    {
        /// <summary>
        /// Initializes a new FaultRequestProgress instance.
        /// </summary>
        /// <param name="faults"></param>
        /// <param name="progressPercentage">Progress expressed as percent.</param>
        internal FaultRequestProgress(IList<IFault> faults, int progressPercentage)
        {
            // Faults may be null when the request failed, so readers must check before use.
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
