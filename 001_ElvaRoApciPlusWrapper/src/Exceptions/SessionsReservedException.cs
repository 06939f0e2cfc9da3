using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
///  Thrown when session(s) were already reserved of the other type.
/// </summary>
[Serializable]
[ErrorCode(20124)]
public class SessionsReservedException : ApciPlusWrapperException
{
    /// <summary>
    /// Source of the message this exception reports.
    /// </summary>
    private readonly Torronix.ApciPlus.Error.SessionsReservedException innerException;

    /// <summary>
    /// Internal, so only this library creates it. A null inner exception throws immediately instead
    /// of failing later when the message is read.
    /// </summary>
    internal SessionsReservedException(Torronix.ApciPlus.Error.SessionsReservedException innerException)
        : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    /// <inheritdoc />
    public override string Message => innerException.Message;
}
