/*
 * Wraps the library's general session exception so callers catch this wrapper's type and still see
 * the library's message.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Session exception.
/// </summary>
[Serializable]
[ErrorCode(20100)]
public class SessionException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.SessionException innerException;

    /// <summary>
    /// Reaches the library only through innerException, which must not be null.
    /// </summary>
    internal SessionException(Torronix.ApciPlus.Error.SessionException innerException)
        : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    /// <inheritdoc />
    public override string Message => innerException.Message;
}
