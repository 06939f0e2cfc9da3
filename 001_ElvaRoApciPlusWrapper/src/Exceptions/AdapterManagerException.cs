/*
 * Wraps the library's AdapterManagerException under error code 20016. The internal constructor
 * keeps the wrapped instance, and Message reads its text each time it is accessed.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[global::ElvaRo.SharedKernel.Exceptions.ErrorCode(20016)]
public class AdapterManagerException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.AdapterManagerException innerException;

    internal AdapterManagerException(Torronix.ApciPlus.Error.AdapterManagerException innerException) :
        base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
