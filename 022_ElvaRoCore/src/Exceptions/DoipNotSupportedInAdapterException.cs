using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Doip not supported in adapter exception.
    /// </summary>
    [ErrorCode(30037)]
    [Serializable]
    public class DoipNotSupportedInAdapterException : ProdComException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="DoipNotSupportedInAdapterException" /> class.
        /// </summary>
        /// <param name="connectionName">Connection name.</param>
        public DoipNotSupportedInAdapterException(string connectionName)
            : base($"Doip NOT supported in '{connectionName}'")
        {
        }
    }
}
