/*
 * Wraps the library's Data.Exceptions DatabaseException under error code 20008. The internal
 * constructor stores the instance, and Message reads through to its text.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[ElvaRo.SharedKernel.Exceptions.ErrorCode(20008)]
public class DatabaseException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Data.Exceptions.DatabaseException innerException;

    internal DatabaseException(Torronix.ApciPlus.Data.Exceptions.DatabaseException innerException) : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
