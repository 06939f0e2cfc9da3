using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Actor suddenly terminated exception.
    /// </summary>
    [ErrorCode(30049)]
    [Serializable]
    public class ActorSuddenlyTerminatedException : ProdComException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ActorSuddenlyTerminatedException" /> class.
        /// </summary>
        /// <param name="message">Message.</param>
        public ActorSuddenlyTerminatedException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ActorSuddenlyTerminatedException" /> class.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="innerEx">Inner exception.</param>
        public ActorSuddenlyTerminatedException(string message, Exception innerEx)
            : base(message, innerEx)
        {
        }
    }
}
