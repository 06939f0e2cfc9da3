namespace Torronix.ApciPlus.Architecture.Commands.AcivateDtco
{
    /// <summary>
    /// Represents an intermediate status report of a dtco activation event.
    /// </summary>
    public class ActivateDtcoProgress : IProgressReport
    {
        /// <summary>
        /// Initializes a new ActivateDtcoProgress instance.
        /// </summary>
        /// <param name="progressPercentage">Progress expressed as percent.</param>
        internal ActivateDtcoProgress(int progressPercentage)
        {
            // Only the percentage is reported.
            this.ProgressPercentage = progressPercentage;
        }        

        /// <summary>
        /// Progress expressed as percent.
        /// </summary>
        public int ProgressPercentage { get; }
    }
}
