using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     A parameter could not be handled because no
    ///     fingerprint was given. The error code was chosen (none in the files).
    /// </summary>
    [ErrorCode(30092)]
    [Serializable]
    public class FingerprintMissingException : ProdComException
    {
        public FingerprintMissingException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
