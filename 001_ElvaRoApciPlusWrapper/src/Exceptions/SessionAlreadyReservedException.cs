using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Thrown when a session already is reserved for the <see cref="IVocomSessionService"/>.
/// </summary>
[Serializable]
[ErrorCode(20091)]
public class SessionAlreadyReservedException : ApciPlusWrapperException
{
    /// <summary>
    /// Source of the message this exception reports.
    /// </summary>
    private readonly Torronix.ApciPlus.Error.SessionAlreadyReservedException innerException;

    /// <summary>
    /// Internal, so only this library creates it. A null inner exception throws immediately instead
    /// of failing later when the message is read, keeping the message.
    /// </summary>
    internal SessionAlreadyReservedException(Torronix.ApciPlus.Error.SessionAlreadyReservedException innerException)
        : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    /// <inheritdoc />
    public override string Message => innerException.Message;
}
