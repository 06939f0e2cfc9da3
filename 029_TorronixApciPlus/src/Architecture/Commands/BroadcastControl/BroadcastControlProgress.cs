namespace Torronix.ApciPlus.Architecture.Commands.BroadcastControl
{
    /// <summary>
    /// Represents an intermediate status report of a broadcast control request.
    /// </summary>
    public class BroadcastControlProgress : IProgressReport
    {
        /// <summary>
        /// Initializes a new BroadcastControlProgress instance.
        /// </summary>
        /// <param name="progressPercentage">Progress expressed as percent.</param>
        internal BroadcastControlProgress(int progressPercentage)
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
