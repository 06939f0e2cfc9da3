using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Disconnection on going exception.
    /// </summary>
    [ErrorCode(30043)]
    [Serializable]
    public class DisconnectionOnGoingException : ProdComException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="DisconnectionOnGoingException" /> class.
        /// </summary>
        public DisconnectionOnGoingException()
            : base("Disconnection is Ongoing, No other requests will be allowed.")
        {
        }
  
        /// <summary>
        ///     Initializes a new instance of the <see cref="DisconnectionOnGoingException" /> class.
        /// </summary>
        /// <param name="message">Message.</param>
        public DisconnectionOnGoingException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="DisconnectionOnGoingException" /> class.
        /// </summary>
        /// <param name="innerException">Inner exception.</param>
        public DisconnectionOnGoingException(Exception innerException)
            : base(innerException)
        {
        }
    }
}
