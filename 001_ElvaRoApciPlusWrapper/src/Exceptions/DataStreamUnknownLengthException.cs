/*
 * Wraps the library's DataStreamUnknownLengthException under error code 20046. The internal
 * constructor stores the wrapped instance, and Message reads through to that instance's text.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[ElvaRo.SharedKernel.Exceptions.ErrorCode(20046)]
public class DataStreamUnknownLengthException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.DataStreamUnknownLengthException innerException;

    internal DataStreamUnknownLengthException(Torronix.ApciPlus.Error.DataStreamUnknownLengthException innerException) :
        base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
