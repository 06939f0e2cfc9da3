using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    /// Signals the failure of a file transfer operation while downloading resources.
    /// </summary>
    [ErrorCode(30039)]
    [Serializable]
    public class FileItemTransferException : ProdComException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileItemTransferException"/> class.
        /// </summary>
        /// <param name="sourceFile">The source file path.</param>
        /// <param name="destinationFile">The destination file path.</param>
        /// <param name="innerException">The inner exception that triggered this exception.</param>
        public FileItemTransferException(string sourceFile, string destinationFile, Exception innerException)
            : base($"Failed to transfer file from '{sourceFile}' to '{destinationFile}'.", innerException)
        {
            // Blank paths are left out of Data instead of stored as empty entries, though the
            // message still shows them inside quotes.
            if (!string.IsNullOrWhiteSpace(sourceFile))
            {
                Data["SourceFile"] = sourceFile;
            }

            // Each path is checked on its own, so one can be present in Data without the other.
            if (!string.IsNullOrWhiteSpace(destinationFile))
            {
                Data["DestinationFile"] = destinationFile;
            }
        }
    }
}
