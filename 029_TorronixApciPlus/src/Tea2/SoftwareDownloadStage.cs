using Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;

namespace Torronix.ApciPlus.Tea2
{
    /// <summary>
    /// Software Download stage that holds the information of a specific step in the download.
    /// </summary>
    public class SoftwareDownloadStage : ISoftwareDownloadStage
    {
        /// <summary>
        /// Creates a new SoftwareDownloadStage with info about the steps in the phase.
        /// </summary>
        /// <param name="stepInPhase">Information about the steps in the current phase</param>
        internal SoftwareDownloadStage(SoftwareDownloadStep stepInPhase)
        {
            // The step is stored as given, and null is not checked.
            StepInPhase = stepInPhase;
        }

        /// <summary>
        /// Gets the step in phase information.
        /// </summary>
        public SoftwareDownloadStep StepInPhase { get; }
    }
}
