/*
 * Wraps the library's DataSourceQueryException under error code 20147. The internal constructor
 * keeps the wrapped instance, and Message returns that instance's text each time.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[ErrorCode(20147)]
public class DataSourceQueryException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.DataSourceQueryException innerException;

    internal DataSourceQueryException(Torronix.ApciPlus.Error.DataSourceQueryException innerException) :
        base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
