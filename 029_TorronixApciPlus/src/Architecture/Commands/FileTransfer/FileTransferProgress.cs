namespace Torronix.ApciPlus.Architecture.Commands.FileTransfer
{
    /// <summary>
    /// Represents an intermediate status report of a file
    /// transfer request.
    /// </summary>
    public class FileTransferProgress : IProgressReport
    {
        /// <summary>
        /// Initializes a new FileTransferProgress instance.
        /// </summary>
        /// <param name="progressBasisPoints">Progress expressed as
        /// basis points (0.01%, 100 bp = 1%).</param>
        internal FileTransferProgress(int progressBasisPoints)
        {
            //Just in case, too large numbers are one is truncated.
            this.ProgressPercentage = progressBasisPoints/100;
            // The raw value is kept at full resolution; for example 4567 gives 45 percent here and
            // 4567 parts per ten thousand. Integer division truncates, so 99 basis points still
            // report 0 percent.
            this.ProgressPartsPerTenThousand = progressBasisPoints;
        }

        /// <summary>
        /// Progress expressed as percent.
        /// </summary>
        public int ProgressPercentage { get; }


        /// <summary>
        /// Progress expressed as parts per ten thousand (0.01%, 100 bps = 1%).
        /// </summary>
        public int ProgressPartsPerTenThousand { get; }
    }
}
