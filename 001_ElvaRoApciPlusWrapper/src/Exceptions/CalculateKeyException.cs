/*
 * Wraps a System.Security.Cryptography.CryptographicException, not a library type, under error
 * code 20168. The internal constructor keeps it, and Message reads through to its text.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[ErrorCode(20168)]
public class CalculateKeyException : ApciPlusWrapperException
{
    private readonly System.Security.Cryptography.CryptographicException innerException;

    internal CalculateKeyException(System.Security.Cryptography.CryptographicException innerException) :
        base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
