/*
 * Wraps the library's CommunicationChannelAccessRefusedException as a wrapper-layer type with
 * error code 20029. The internal constructor keeps the instance, and Message returns its text.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[global::ElvaRo.SharedKernel.Exceptions.ErrorCode(20029)]
public class CommunicationChannelAccessRefusedException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.CommunicationChannelAccessRefusedException innerException;

    internal CommunicationChannelAccessRefusedException(
        Torronix.ApciPlus.Error.CommunicationChannelAccessRefusedException innerException) : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
