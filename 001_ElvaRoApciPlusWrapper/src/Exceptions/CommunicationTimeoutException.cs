/*
 * Wraps the library's CommunicationTimeoutException under error code 20157. The internal
 * constructor stores the wrapped instance, and Message reads its text each time it is accessed.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[ElvaRo.SharedKernel.Exceptions.ErrorCode(20157)]
public class CommunicationTimeoutException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.CommunicationTimeoutException innerException;

    internal CommunicationTimeoutException(Torronix.ApciPlus.Error.CommunicationTimeoutException innerException) :
        base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
