using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Drive format not allowed exception.
    /// </summary>
    [ErrorCode(30026)]
    [Serializable]
    public class DriveFormatNotAllowedException : ProdComException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="DriveFormatNotAllowedException" /> class.
        /// </summary>
        public DriveFormatNotAllowedException()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="DriveFormatNotAllowedException" /> class.
        /// </summary>
        /// <param name="message">Exception message.</param>
        public DriveFormatNotAllowedException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="DriveFormatNotAllowedException" /> class.
        /// </summary>
        /// <param name="innerException">Inner exception.</param>
        public DriveFormatNotAllowedException(Exception innerException)
            : base(innerException)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="DriveFormatNotAllowedException" /> class.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="innerException">Inner exception.</param>
        public DriveFormatNotAllowedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
