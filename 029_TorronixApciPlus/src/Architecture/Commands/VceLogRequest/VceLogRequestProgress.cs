using System;

namespace Torronix.ApciPlus.Architecture.Commands.VceLogRequest
{
    /// <summary>
    /// Contains the <see cref="VceLogRequestProgress"/>
    /// </summary>
    public class VceLogRequestProgress : IProgressReport
    {
        /// <summary>
        /// The progress percent
        /// </summary>
        public int ProgressPercentage { get; }

        /// <summary>
        /// Constructs a new instance of <see cref="VceLogRequestProgress"/>
        /// </summary>
        /// <param name="progressPercentage">Progress percentage</param>
        internal VceLogRequestProgress(int progressPercentage)
        {
            // The percentage is stored as given, with no range check.
            ProgressPercentage = progressPercentage;
        }
    }
}
