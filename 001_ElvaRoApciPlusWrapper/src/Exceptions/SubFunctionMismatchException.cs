using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Thrown when a UDS write or UDS Routine function is called from KWP.
/// </summary>
[Serializable]
[ErrorCode(20115)]
public class SubFunctionMismatchException : ApciPlusWrapperException
{
    /// <summary>
    /// Source of the message this exception reports.
    /// </summary>
    private readonly Torronix.ApciPlus.Error.SubFunctionMismatchException innerException;

    /// <summary>
    /// Internal, so only this library creates it. A null inner exception throws immediately instead
    /// of failing later when the message is read.
    /// </summary>
    internal SubFunctionMismatchException(Torronix.ApciPlus.Error.SubFunctionMismatchException innerException)
        : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    /// <inheritdoc />
    public override string Message => innerException.Message;
}
