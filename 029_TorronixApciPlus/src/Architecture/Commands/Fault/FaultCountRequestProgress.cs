namespace Torronix.ApciPlus.Architecture.Commands.Fault
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents an intermediate status report of a fault count
    /// request.
    /// </summary>
    public class FaultCountRequestProgress : IProgressReport
    {
        /// <summary>
        /// Initializes a new FaultCountRequestProgress instance.
        /// </summary>
        /// <param name="faultCounts"></param>
        /// <param name="progressPercentage">Progress expressed as
        /// percent.</param>
        internal FaultCountRequestProgress(IList<IFaultCount> faultCounts, int progressPercentage)
        {
            // The fault count list is stored by reference, not copied.
            this.ProgressPercentage = progressPercentage;
            this.FaultCounts = faultCounts;
        }
        

        /// <summary>
        /// Progress, expressed as percent.
        /// </summary>
        public int ProgressPercentage { get; }


        /// <summary>
        /// List of fault counts received so far.
        /// </summary>
        public IList<IFaultCount> FaultCounts { get; }
    }
}
