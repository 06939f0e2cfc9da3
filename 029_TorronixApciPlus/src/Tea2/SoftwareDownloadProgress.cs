using Torronix.ApciPlus.Architecture.Commands;

namespace Torronix.ApciPlus.Tea2
{
	/// <summary>
	/// Progress report for software download command.
	/// Indicates the progress for a node being download software.
	/// </summary>
	public class SoftwareDownloadProgress : IProgressReport
    {
        /// <summary>
        /// Gets progress now or when calculated as whole percentage. (Can be less but not more accurate than "ProgressPartsPerTenThousand")
        /// </summary>
        public int ProgressPercentage { get; }

        /// <summary>
        /// Gets progress now or when calculated as basis points. (More accurate version of "ProgressPercentage")
        /// </summary>
        public int ProgressPartsPerTenThousand { get; private set; }

        /// <summary>
        /// Gets the item reported by the software download progress. 
        /// If not set a new progress frame has been issued.
        /// </summary>
        public ISoftwareDownloadProgress? ProgressItem { get; }
        /// <summary>
        /// Creates and initiates a new progress report instance from a pop progress report.
        /// </summary>
        /// <param name="progressItem">Progress report item from API and PoP TDL.</param>
        /// <param name="progressBasisPoints">Progress in basis points for complete package + set serialization overhead.</param>
        internal SoftwareDownloadProgress(ISoftwareDownloadProgress? progressItem, int progressBasisPoints)
        {
            // Integer division truncates, so 4599 basis points give 45 percent. The percentage is
            // therefore never higher than the precise value.
            ProgressPercentage = progressBasisPoints / 100;
            ProgressPartsPerTenThousand = progressBasisPoints;
            // A null item means that a new progress frame has been issued, and the report carries
            // only the overall progress.
            ProgressItem = progressItem;
        }
    }
}
