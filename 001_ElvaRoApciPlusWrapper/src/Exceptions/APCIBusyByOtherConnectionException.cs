/*
 * Wraps the library's APCIBusyByOtherConnectionException as a wrapper-layer exception with error
 * code 20017. The internal constructor stores the wrapped instance, and Message reads through to
 * it.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[global::ElvaRo.SharedKernel.Exceptions.ErrorCode(20017)]
public class APCIBusyByOtherConnectionException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.APCIBusyByOtherConnectionException innerException;

    internal APCIBusyByOtherConnectionException(Torronix.ApciPlus.Error.APCIBusyByOtherConnectionException innerException) :
        base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
