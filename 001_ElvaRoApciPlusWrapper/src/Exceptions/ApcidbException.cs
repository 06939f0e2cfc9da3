/*
 * Wraps the library's ApciDb ApcidbException under error code 20005. The internal constructor
 * keeps the wrapped instance, and Message returns that instance's text.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[global::ElvaRo.SharedKernel.Exceptions.ErrorCode(20005)]
public class ApcidbException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.ApciWrapper.ApciDb.ApcidbException innerException;

    internal ApcidbException(Torronix.ApciPlus.ApciWrapper.ApciDb.ApcidbException innerException) : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
