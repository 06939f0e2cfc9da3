using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     A request to the online backend failed; the
    ///     cause is the inner exception. The error code was chosen (none in the files).
    /// </summary>
    [ErrorCode(30093)]
    [Serializable]
    public class ProdComOnlineCommunicationException : ProdComException
    {
        public ProdComOnlineCommunicationException(Exception innerException)
            : base(innerException)
        {
        }
    }
}
