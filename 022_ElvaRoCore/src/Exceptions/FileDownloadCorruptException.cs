using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     File download corrupt exception.
    /// </summary>
    [ErrorCode(30019)]
    [Serializable]
    public class FileDownloadCorruptException : ProdComException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="FileDownloadCorruptException" /> class.
        /// </summary>
        /// <param name="fileId">File id.</param>
        public FileDownloadCorruptException(string fileId)
            : base($"Downloaded file {fileId} was corrupt.")
        {
        }
    }
}
