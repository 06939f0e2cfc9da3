using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Adapter not supported exception.
    /// </summary>
    [ErrorCode(30005)]
    [Serializable]
    public class AdapterNotSupportedException : ProdComException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="AdapterNotSupportedException" /> class.
        /// </summary>
        /// <param name="message">Message.</param>
        public AdapterNotSupportedException(string message)
            : base(message)
        {
        }
    }
}
