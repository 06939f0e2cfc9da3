using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Convert parameter value exception.
    /// </summary>
    [ErrorCode(30045)]
    [Serializable]
    public class ConvertParameterValueException : ProdComException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ConvertParameterValueException" /> class.
        /// </summary>
        public ConvertParameterValueException()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ConvertParameterValueException" /> class.
        /// </summary>
        /// <param name="message">Message.</param>
        public ConvertParameterValueException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ConvertParameterValueException" /> class.
        /// </summary>
        /// <param name="innerException">Inner exception.</param>
        public ConvertParameterValueException(Exception innerException)
            : base(innerException)
        {
        }
    }
}
