/*
 * Wraps the library exception raised when a string value does not match its expected format.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Input string doesn't match format.
/// </summary>
[Serializable]
[ErrorCode(20047)]
public class StringValueValidationException : ApciPlusWrapperException
{
    /// <summary>
    /// Stored so that Message forwards the library's text instead of supplying a message of its
    /// own.
    /// </summary>
    private readonly Torronix.ApciPlus.Error.StringValueValidationException innerException;

    internal StringValueValidationException(Torronix.ApciPlus.Error.StringValueValidationException innerException)
        : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    /// <inheritdoc />
    public override string Message => innerException.Message;
}
