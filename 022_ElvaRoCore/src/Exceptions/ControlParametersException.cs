using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Signals the failure of a control parameters operation.
    /// </summary>
    [ErrorCode(30046)]
    [Serializable]
    public class ControlParametersException : ProdComException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ControlParametersException" /> class.
        /// </summary>
        /// <param name="message">The error message.</param>
        public ControlParametersException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ControlParametersException" /> class.
        /// </summary>
        /// <param name="message">The error message.</param>
        /// <param name="innerEx">The inner exception.</param>
        public ControlParametersException(string message, Exception innerEx)
            : base(message, innerEx)
        {
        }
    }
}
