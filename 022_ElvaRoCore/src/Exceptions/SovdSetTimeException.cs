using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Exception thrown when a SOVD set time (clock) request fails.
    /// </summary>
    [ErrorCode(30081)]
    [Serializable]
    public class SovdSetTimeException : ProdComException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="SovdSetTimeException" /> class.
        /// </summary>
        public SovdSetTimeException()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SovdSetTimeException" /> class with a specified error message.
        /// </summary>
        /// <param name="message">Message.</param>
        public SovdSetTimeException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SovdSetTimeException" /> class with a specified inner exception.
        /// </summary>
        /// <param name="innerException">Inner exception.</param>
        public SovdSetTimeException(Exception innerException)
            : base(innerException)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SovdSetTimeException" /> class with a specified error message and inner
        ///     exception.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="innerException">Inner exception.</param>
        public SovdSetTimeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
