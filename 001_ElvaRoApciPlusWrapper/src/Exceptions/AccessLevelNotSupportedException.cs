/*
 * Wraps the library's AccessLevelNotSupportedException as a wrapper-layer type with error code
 * 20015. The wrapped instance is kept in a field, and Message returns its text.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[global::ElvaRo.SharedKernel.Exceptions.ErrorCode(20015)]
public class AccessLevelNotSupportedException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.AccessLevelNotSupportedException innerException;

    internal AccessLevelNotSupportedException(Torronix.ApciPlus.Error.AccessLevelNotSupportedException innerException) :
        base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
