using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Downloadresources exception.
    /// </summary>
    [ErrorCode(30072)]
    [Serializable]
    public class DownloadResourcesException : ProdComException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="DownloadResourcesException" /> class.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="fileId">The file id.</param>
        /// <param name="exception">Inner exception.</param>
        public DownloadResourcesException(string message, string fileId, Exception exception)
            : base(message, exception)
        {
            // The id is kept both as a property for typed catch blocks and in Data so it survives
            // where only Data is read.
            FileId = fileId;
            Data["FileId"] = fileId;
        }

        /// <summary>
        ///     Gets the id of the file impacted by this exception.
        /// </summary>
        public string FileId { get; }
    }
}
