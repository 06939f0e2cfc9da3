/*
 * Wraps the library's BinaryArchiveMissmatchExeption, using the same spelling, under error code
 * 20021. The constructor keeps the instance, and Message returns its text.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[global::ElvaRo.SharedKernel.Exceptions.ErrorCode(20021)]
public class BinaryArchiveMissmatchExeption : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.BinaryArchiveMissmatchExeption innerException;

    internal BinaryArchiveMissmatchExeption(Torronix.ApciPlus.Error.BinaryArchiveMissmatchExeption innerException) :
        base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
