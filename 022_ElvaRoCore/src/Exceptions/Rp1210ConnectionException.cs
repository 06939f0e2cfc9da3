using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Thrown when the RP1210 connection a J1939 messenger talks through cannot be set up.
    /// </summary>
    [ErrorCode(30016)]
    [Serializable]
    public class Rp1210ConnectionException : ProdComException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="Rp1210ConnectionException" /> class.
        /// </summary>
        /// <param name="message">Message.</param>
        public Rp1210ConnectionException(string message)
            : base(message)
        {
        }
    }
}
