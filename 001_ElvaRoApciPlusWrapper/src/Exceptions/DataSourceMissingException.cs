/*
 * Wraps the library's DataSourceMissingException under error code 20104. The wrapped instance is
 * stored at construction, and the Message override reads through to its text.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[ElvaRo.SharedKernel.Exceptions.ErrorCode(20104)]
public class DataSourceMissingException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.DataSourceMissingException innerException;

    internal DataSourceMissingException(Torronix.ApciPlus.Error.DataSourceMissingException innerException) :
        base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
