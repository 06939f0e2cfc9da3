/*
 * Wraps the library's ApplicationComponentException under error code 20019. The internal
 * constructor stores the instance, and Message returns the wrapped instance's text.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[global::ElvaRo.SharedKernel.Exceptions.ErrorCode(20019)]
public class ApplicationComponentException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.ApplicationComponentException innerException;

    internal ApplicationComponentException(Torronix.ApciPlus.Error.ApplicationComponentException innerException) :
        base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
