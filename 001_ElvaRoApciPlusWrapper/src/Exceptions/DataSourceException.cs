/*
 * Wraps the library's DataSourceException under error code 20117. The internal constructor keeps
 * the instance, and Message returns the wrapped instance's text.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[ElvaRo.SharedKernel.Exceptions.ErrorCode(20117)]
public class DataSourceException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.DataSourceException innerException;

    internal DataSourceException(Torronix.ApciPlus.Error.DataSourceException innerException) : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
