/*
 * Wraps the library's ApciNoDsrException under error code 20006. The internal constructor keeps
 * the instance, and Message reads its text each time it is accessed.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[global::ElvaRo.SharedKernel.Exceptions.ErrorCode(20006)]
public class ApciNoDsrException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.ApciWrapper.ApciNoDsrException innerException;

    internal ApciNoDsrException(Torronix.ApciPlus.ApciWrapper.ApciNoDsrException innerException) : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
