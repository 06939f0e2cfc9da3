/*
 * Wraps the library's DataUpdatePackageException under error code 20096. The internal constructor
 * keeps the instance, and Message returns the wrapped instance's text each time it is accessed.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[ElvaRo.SharedKernel.Exceptions.ErrorCode(20096)]
public class DataUpdatePackageException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.DataUpdatePackageException innerException;

    internal DataUpdatePackageException(Torronix.ApciPlus.Error.DataUpdatePackageException innerException) :
        base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
