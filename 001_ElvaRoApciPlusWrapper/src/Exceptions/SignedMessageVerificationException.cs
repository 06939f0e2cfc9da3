/*
 * Wraps the library exception raised when verifying a signed message fails, and exposes the same
 * message through this wrapper's type.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Thrown when an exception occurs while verifying a signed message
/// </summary>
[Serializable]
[ErrorCode(20136)]
public class SignedMessageVerificationException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.SignedMessageVerificationException innerException;

    /// <summary>
    /// Message is read from the stored library exception on each access, so it matches the
    /// library's text.
    /// </summary>
    internal SignedMessageVerificationException(Torronix.ApciPlus.Error.SignedMessageVerificationException innerException)
        : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    /// <inheritdoc />
    public override string Message => innerException.Message;
}
