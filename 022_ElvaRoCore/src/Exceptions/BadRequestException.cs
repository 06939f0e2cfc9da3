using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Thrown when an HTTP 400 Bad Request response is received from the SOVD server.
    /// </summary>
    [ErrorCode(30068)]
    [Serializable]
    public class BadRequestException : ProdComException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="BadRequestException" /> class.
        /// </summary>
        public BadRequestException()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="BadRequestException" /> class
        ///     with the specified <paramref name="message" />.
        /// </summary>
        /// <param name="message">The error message.</param>
        public BadRequestException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="BadRequestException" /> class
        ///     with the specified <paramref name="innerException" />.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        public BadRequestException(Exception innerException)
            : base(innerException)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="BadRequestException" /> class
        ///     with the specified <paramref name="message" /> and
        ///     <paramref name="innerException" />.
        /// </summary>
        /// <param name="message">The error message.</param>
        /// <param name="innerException">The inner exception.</param>
        public BadRequestException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
