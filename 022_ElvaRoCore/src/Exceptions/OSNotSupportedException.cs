using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Thrown by an operation that the operating system it runs on does not support.
    /// </summary>
    [ErrorCode(30003)]
    [Serializable]
    public class OSNotSupportedException : ProdComException
    {
        public OSNotSupportedException()
            : base("The operation is not supported on this operating system.")
        {
        }
    }
}
