/*
 * Wraps the library's DataStreamNotFoundException under error code 20092. The internal constructor
 * stores the instance, and Message reads its text each time it is accessed.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[ElvaRo.SharedKernel.Exceptions.ErrorCode(20092)]
public class DataStreamNotFoundException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.DataStreamNotFoundException innerException;

    internal DataStreamNotFoundException(Torronix.ApciPlus.Error.DataStreamNotFoundException innerException) :
        base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
