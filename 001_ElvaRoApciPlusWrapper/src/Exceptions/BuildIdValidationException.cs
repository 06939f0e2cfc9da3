/*
 * Wraps the library's BuildIdValidationException under error code 20024. The wrapped instance is
 * stored at construction, and Message reads through to its text.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[global::ElvaRo.SharedKernel.Exceptions.ErrorCode(20024)]
public class BuildIdValidationException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.BuildIdValidationException innerException;

    internal BuildIdValidationException(Torronix.ApciPlus.Error.BuildIdValidationException innerException) :
        base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
