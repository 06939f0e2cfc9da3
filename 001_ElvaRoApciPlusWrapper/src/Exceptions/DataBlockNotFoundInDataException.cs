/*
 * Wraps the library's DataBlockNotFoundInDataException under error code 20123. The internal
 * constructor stores the instance, and the Message override reads through to its text.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[ElvaRo.SharedKernel.Exceptions.ErrorCode(20123)]
public class DataBlockNotFoundInDataException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.DataBlockNotFoundInDataException innerException;

    internal DataBlockNotFoundInDataException(Torronix.ApciPlus.Error.DataBlockNotFoundInDataException innerException) :
        base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
