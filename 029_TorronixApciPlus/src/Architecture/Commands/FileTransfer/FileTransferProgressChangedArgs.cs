using System.ComponentModel;

namespace Torronix.ApciPlus.Architecture.Commands.FileTransfer
{
    /// <summary>
    /// Class storing file transfer progress event params.
    /// </summary>
    public class FileTransferProgressChangedArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the FileTransferProgressChangedArgs class.
        /// </summary>
        internal FileTransferProgressChangedArgs(int progressBasisPoints, object userState)
            : base(progressBasisPoints/100, userState)
        {
            // Keeps the finer value. ProgressPercentage is this divided by 100 and truncated, for
            // example 9999 gives 99 percent.
            ProgressPartsPerTenThousand = progressBasisPoints;
        }

        /// <summary>
        /// Gets the progress in basis points (%*0.01).
        /// </summary>
        public int ProgressPartsPerTenThousand { get; }
    }
}
