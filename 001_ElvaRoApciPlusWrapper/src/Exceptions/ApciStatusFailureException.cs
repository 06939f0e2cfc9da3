/*
 * Wraps the library's ApciStatusFailureException under error code 20007. The internal constructor
 * stores the instance, and the Message override reads through to it.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[ErrorCode(20007)]
public class ApciStatusFailureException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.ApciWrapper.ApciStatusFailureException innerException;

    internal ApciStatusFailureException(Torronix.ApciPlus.ApciWrapper.ApciStatusFailureException innerException) :
        base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
