/*
 * Root of the wrapper's exception types, with error code 20000, built on the shared ExceptionBase.
 * The constructor that takes only an Exception reuses that exception's Message as its own.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[ErrorCode(20000)]
public class ApciPlusWrapperException : ExceptionBase
{
    public ApciPlusWrapperException(string message)
        : base(message)
    {
    }

    public ApciPlusWrapperException(string message, Exception innerException)
        : base(message, innerException)
    {
    }

    public ApciPlusWrapperException(Exception innerException)
        : base(innerException.Message, innerException)
    {
    }
}
