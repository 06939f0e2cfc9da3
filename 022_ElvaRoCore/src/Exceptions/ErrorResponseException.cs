using System;
using ElvaRo.Core.Domain;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Thrown when an error response with server-defined error code is received from the SOVD server.
    /// </summary>
    [ErrorCode(30050)]
    [SovdErrorCode(SovdErrorCode.ErrorResponse)]
    [Serializable]
    public class ErrorResponseException : ProdComException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ErrorResponseException" /> class.
        /// </summary>
        public ErrorResponseException()
            : base("Error response received from SOVD server.")
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ErrorResponseException" /> class
        ///     with the specified <paramref name="message" />.
        /// </summary>
        /// <param name="message">The error message.</param>
        public ErrorResponseException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ErrorResponseException" /> class
        ///     with the specified <paramref name="message" /> and
        ///     <paramref name="innerException" />.
        /// </summary>
        /// <param name="message">The error message.</param>
        /// <param name="innerException">The inner exception.</param>
        public ErrorResponseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
