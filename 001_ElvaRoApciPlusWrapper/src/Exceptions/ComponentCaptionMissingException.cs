/*
 * Wraps the library's ComponentCaptionMissingException under error code 20089. The internal
 * constructor keeps the instance in a field, and the Message override returns its text.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[global::ElvaRo.SharedKernel.Exceptions.ErrorCode(20089)]
public class ComponentCaptionMissingException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.ComponentCaptionMissingException innerException;

    internal ComponentCaptionMissingException(Torronix.ApciPlus.Error.ComponentCaptionMissingException innerException) :
        base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
