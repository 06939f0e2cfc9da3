using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Connection on going exception.
    /// </summary>
    [ErrorCode(30048)]
    [Serializable]
    public class ConnectionOnGoingException : ProdComException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ConnectionOnGoingException" /> class.
        /// </summary>
        public ConnectionOnGoingException()
            : base("Connection is Ongoing, No other requests will be allowed.")
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ConnectionOnGoingException" /> class.
        /// </summary>
        /// <param name="message">Message.</param>
        public ConnectionOnGoingException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ConnectionOnGoingException" /> class.
        /// </summary>
        /// <param name="innerException">Inner exception.</param>
        public ConnectionOnGoingException(Exception innerException)
            : base(innerException)
        {
        }
    }
}
