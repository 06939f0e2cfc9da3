/*
 * Wraps the library's DataFormatIdentifierMismatchException under error code 20086. The internal
 * constructor stores the wrapped instance, and Message reads its text each time it is accessed.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[ElvaRo.SharedKernel.Exceptions.ErrorCode(20086)]
public class DataFormatIdentifierMismatchException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.DataFormatIdentifierMismatchException innerException;

    internal DataFormatIdentifierMismatchException(
        Torronix.ApciPlus.Error.DataFormatIdentifierMismatchException innerException) : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
