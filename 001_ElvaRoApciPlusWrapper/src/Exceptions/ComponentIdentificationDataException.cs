/*
 * Wraps the library's ComponentIdentificationDataException under error code 20161. The internal
 * constructor stores the wrapped instance, and Message reads through to that instance's text.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[ElvaRo.SharedKernel.Exceptions.ErrorCode(20161)]
public class ComponentIdentificationDataException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.ComponentIdentificationDataException innerException;

    internal ComponentIdentificationDataException(
        Torronix.ApciPlus.Error.ComponentIdentificationDataException innerException) : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
