using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Signals the failure of a execute routine operation.
    /// </summary>
    [ErrorCode(30066)]
    [Serializable]
    public class ExecuteRoutineException : ProdComException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ExecuteRoutineException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public ExecuteRoutineException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ExecuteRoutineException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerEx">The inner exception.</param>
        public ExecuteRoutineException(string message, Exception innerEx)
            : base(message, innerEx)
        {
        }
    }
}
