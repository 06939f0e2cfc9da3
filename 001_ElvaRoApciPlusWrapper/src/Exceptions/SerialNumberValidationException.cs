using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Thrown when the serial numer given to the <see cref="IVocomSessionService"/> is invalid.
/// </summary>
[Serializable]
[ErrorCode(20090)]
public class SerialNumberValidationException : ApciPlusWrapperException
{
    /// <summary>
    /// Source of the message this exception reports.
    /// </summary>
    private readonly Torronix.ApciPlus.Error.SerialNumberValidationException innerException;

    /// <summary>
    /// Internal, so only this library creates it. A null inner exception throws immediately instead
    /// of failing later when the message is read, keeping the message.
    /// </summary>
    internal SerialNumberValidationException(Torronix.ApciPlus.Error.SerialNumberValidationException innerException)
        : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    /// <inheritdoc />
    public override string Message => innerException.Message;
}
