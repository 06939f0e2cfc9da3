/*
 * Wraps the library's ConnectionException under error code 20065. The internal constructor keeps
 * the wrapped instance, and Message returns that instance's text each time it is accessed.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[ErrorCode(20065)]
public class ConnectionException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.ConnectionException innerException;

    internal ConnectionException(Torronix.ApciPlus.Error.ConnectionException innerException) :
        base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
