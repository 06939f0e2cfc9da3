using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Exception thrown when a SOVD set well known factory request fails.
    /// </summary>
    [ErrorCode(30083)]
    [Serializable]
    public class SovdSetWellKnownFactoryException : ProdComException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="SovdSetWellKnownFactoryException" /> class.
        /// </summary>
        public SovdSetWellKnownFactoryException()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SovdSetWellKnownFactoryException" /> class.
        /// </summary>
        /// <param name="message">Message.</param>
        public SovdSetWellKnownFactoryException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SovdSetWellKnownFactoryException" /> class.
        /// </summary>
        /// <param name="innerException">Inner exception.</param>
        public SovdSetWellKnownFactoryException(Exception innerException)
            : base(innerException)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SovdSetWellKnownFactoryException" /> class.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="innerException">Inner exception.</param>
        public SovdSetWellKnownFactoryException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
