using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Thrown when an unknown error occurs while retrieving security data.
/// </summary>
[Serializable]
[ErrorCode(20173)]
public class SecurityDataException : ApciPlusWrapperException
{
    /// <summary>
    /// Source of the message this exception reports.
    /// </summary>
    private readonly Torronix.ApciPlus.Error.SecurityDataException innerException;

    /// <summary>
    /// Internal, so only this library creates it. A null inner exception throws immediately instead
    /// of failing later when the message is read.
    /// </summary>
    internal SecurityDataException(Torronix.ApciPlus.Error.SecurityDataException innerException)
        : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    /// <inheritdoc />
    public override string Message => innerException.Message;
}
