/*
 * Wraps the library's DataStreamSourceMissingException under error code 20155. The internal
 * constructor keeps the wrapped instance, and the Message override returns that instance's text.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[ElvaRo.SharedKernel.Exceptions.ErrorCode(20155)]
public class DataStreamSourceMissingException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.DataStreamSourceMissingException innerException;

    internal DataStreamSourceMissingException(Torronix.ApciPlus.Error.DataStreamSourceMissingException innerException) :
        base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
