namespace Torronix.ApciPlus.Architecture.Commands.DefineDynamicDataIdentifier
{
    /// <summary>
    /// Represents an intermediate status report of a dynamic data
    /// definition request.
    /// </summary>
    public class DefineDynamicDataIdentifierProgress : IProgressReport
    {
        /// <summary>
        /// Initializes a new DefineDynamicDataIdProgress instance.
        /// </summary>
        /// <param name="percentage"></param>
        internal DefineDynamicDataIdentifierProgress(int percentage)
        {
            // Only the percentage is reported.
            this.ProgressPercentage = percentage;
        }

        /// <summary>
        /// Progress expressed as percent.
        /// </summary>
        public int ProgressPercentage { get; }
    }
}
