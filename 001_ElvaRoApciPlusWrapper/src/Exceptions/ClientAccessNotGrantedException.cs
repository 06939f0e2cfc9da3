/*
 * Wraps the library's ClientAccessNotGrantedException under error code 20028. The internal
 * constructor stores the instance, and Message reads through to the wrapped instance's text.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[ElvaRo.SharedKernel.Exceptions.ErrorCode(20028)]
public class ClientAccessNotGrantedException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.ClientAccessNotGrantedException innerException;

    internal ClientAccessNotGrantedException(Torronix.ApciPlus.Error.ClientAccessNotGrantedException innerException) :
        base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
