/*
 * Wraps the library's AutomaticSessionHandlingOffException as a wrapper-layer exception with error
 * code 20020. The internal constructor keeps the instance, and Message reads through to it.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[global::ElvaRo.SharedKernel.Exceptions.ErrorCode(20020)]
public class AutomaticSessionHandlingOffException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.AutomaticSessionHandlingOffException innerException;

    internal AutomaticSessionHandlingOffException(
        Torronix.ApciPlus.Error.AutomaticSessionHandlingOffException innerException) : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
