using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Fido exception.
    /// </summary>
    [ErrorCode(30017)]
    [Serializable]
    public class FidoException : ProdComException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="FidoException" /> class.
        /// </summary>
        public FidoException()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="FidoException" /> class.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="serverResponse">Server response.</param>
        public FidoException(string message, string serverResponse)
            : base(message + ". See server response below.\n" + serverResponse)
        {
            // The raw server response is stored apart from the message, which already embeds it
            // after ". See server response below." and a newline.
            Data["ServerResponse"] = serverResponse;
        }

        /// <summary>
        ///     Gets the id of the file impacted by this exception.
        /// </summary>
        public string FileId { get; }

        /// <summary>
        ///     Initializes a new instance of the <see cref="FidoException" /> class.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="serverResponse">Server response.</param>
        /// <param name="fileId">Impacted file id.</param>
        public FidoException(string message, string serverResponse, string fileId)
            : this(message, serverResponse)
        {
            // This overload runs the two-argument constructor first, so the message and
            // ServerResponse entry are set before FileId; the other constructors leave FileId
            // null.
            FileId = fileId;
            // FileId appears in Data only when this overload is used.
            Data["FileId"] = fileId;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="FidoException" /> class.
        /// </summary>
        /// <param name="innerException">Inner exception.</param>
        public FidoException(Exception innerException)
            : base(innerException)
        {
        }
    }
}
