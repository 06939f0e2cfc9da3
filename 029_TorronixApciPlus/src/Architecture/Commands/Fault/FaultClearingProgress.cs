namespace Torronix.ApciPlus.Architecture.Commands.Fault
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents an intermediate status report of a fault clearing process.
    /// </summary>
    public class FaultClearingProgress : IProgressReport
    {
        /// <summary>
        /// Initializes a new FaultClearingProgress instance.
        /// </summary>
        /// <param name="progressItems">Main softwares that has responded with some message.</param>
        /// <param name="progressPercentage">Progress expressed as percent.</param>
        internal FaultClearingProgress(IList<INodeProgress> progressItems, int progressPercentage)
        {
            // The progress items list is stored by reference and may change after this report is
            // created.
            this.ProgressPercentage = progressPercentage;
            this.ProgressItems = progressItems;
        }
        
        
        /// <summary>
        /// Progress, expressed as percent.
        /// </summary>
        public int ProgressPercentage { get; }


        /// <summary>
        /// List of main softwares received so far.
        /// </summary>
        public IList<INodeProgress> ProgressItems { get; }
    }
}
