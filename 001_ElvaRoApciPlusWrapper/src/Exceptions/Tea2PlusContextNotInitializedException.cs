/*
 * Wraps the library exception raised when a Tea2PlusContext is used before it is initialized, and
 * forwards the library's message.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Thrown when the <see cref="Torronix.ApciPlus.VocomSecurity.Tea2PlusContext"/> is not initialized.
/// </summary>
[Serializable]
[ErrorCode(20176)]
public class Tea2PlusContextNotInitializedException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.Tea2PlusContextNotInitializedException innerException;

    /// <summary>
    /// The base constructor and this field receive the same library instance, and Message reads the
    /// field.
    /// </summary>
    internal Tea2PlusContextNotInitializedException(Torronix.ApciPlus.Error.Tea2PlusContextNotInitializedException innerException)
        : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    /// <inheritdoc />
    public override string Message => innerException.Message;
}
