/*
 * Wraps the library's CommunicationChannelBusyException under error code 20156. The internal
 * constructor keeps the wrapped instance, and the Message override returns that instance's text.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[ElvaRo.SharedKernel.Exceptions.ErrorCode(20156)]
public class CommunicationChannelBusyException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.CommunicationChannelBusyException innerException;

    internal CommunicationChannelBusyException(Torronix.ApciPlus.Error.CommunicationChannelBusyException innerException)
        : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
