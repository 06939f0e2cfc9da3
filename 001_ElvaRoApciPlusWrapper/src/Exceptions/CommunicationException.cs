/*
 * Wraps the library's CommunicationException under error code 20130. The internal constructor
 * keeps the instance, and Message returns the wrapped instance's text.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[ElvaRo.SharedKernel.Exceptions.ErrorCode(20130)]
public class CommunicationException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.CommunicationException innerException;

    internal CommunicationException(Torronix.ApciPlus.Error.CommunicationException innerException) : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
