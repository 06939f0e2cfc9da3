/*
 * Wraps the library's ApiAuthorizationException under error code 20018. The wrapped instance is
 * stored at construction, and Message reads its text each time it is accessed.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[global::ElvaRo.SharedKernel.Exceptions.ErrorCode(20018)]
public class ApiAuthorizationException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.ApiAuthorizationException innerException;

    internal ApiAuthorizationException(Torronix.ApciPlus.Error.ApiAuthorizationException innerException) :
        base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
