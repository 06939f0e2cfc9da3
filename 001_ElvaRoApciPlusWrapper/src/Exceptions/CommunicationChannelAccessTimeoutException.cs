/*
 * Wraps the library's CommunicationChannelAccessTimeoutException under error code 20030. The
 * internal constructor stores the wrapped instance, and Message reads its text each time it is
 * accessed.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[ElvaRo.SharedKernel.Exceptions.ErrorCode(20030)]
public class CommunicationChannelAccessTimeoutException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.CommunicationChannelAccessTimeoutException innerException;

    internal CommunicationChannelAccessTimeoutException(
        Torronix.ApciPlus.Error.CommunicationChannelAccessTimeoutException innerException) : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
