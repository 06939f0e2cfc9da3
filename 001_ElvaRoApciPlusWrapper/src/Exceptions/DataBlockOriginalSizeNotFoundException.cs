/*
 * Wraps the library's DataBlockOriginalSizeNotFoundException as a wrapper-layer type with error
 * code 20107. The internal constructor keeps the instance, and Message returns its text.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[ElvaRo.SharedKernel.Exceptions.ErrorCode(20107)]
public class DataBlockOriginalSizeNotFoundException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.DataBlockOriginalSizeNotFoundException innerException;

    internal DataBlockOriginalSizeNotFoundException(
        Torronix.ApciPlus.Error.DataBlockOriginalSizeNotFoundException innerException) : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
