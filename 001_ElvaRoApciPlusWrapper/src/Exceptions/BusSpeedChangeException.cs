/*
 * Wraps the library's BusSpeedChangeException under error code 20025. The internal constructor
 * stores the instance, and Message returns the wrapped instance's text.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[global::ElvaRo.SharedKernel.Exceptions.ErrorCode(20025)]
public class BusSpeedChangeException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.BusSpeedChangeException innerException;

    internal BusSpeedChangeException(Torronix.ApciPlus.Error.BusSpeedChangeException innerException) :
        base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
