/*
 * Wraps the library's BuildComponentException under error code 20023. The internal constructor
 * keeps the instance, and the Message override returns that instance's text.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[global::ElvaRo.SharedKernel.Exceptions.ErrorCode(20023)]
public class BuildComponentException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.BuildComponentException innerException;

    internal BuildComponentException(Torronix.ApciPlus.Error.BuildComponentException innerException) :
        base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
