using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Thrown when a value is not being exported, this for instance happens when loading primary
/// data from an engineering session.
/// </summary>
[Serializable]
[ErrorCode(20076)]
public class ValueExportNotPossible : ApciPlusWrapperException
{
    /// <summary>
    /// Source of the message this exception reports.
    /// </summary>
    private readonly Torronix.ApciPlus.Error.ValueExportNotPossible innerException;

    /// <summary>
    /// Internal, so only this library creates it. A null inner exception throws immediately instead
    /// of failing later when the message is read, keeping the message.
    /// </summary>
    internal ValueExportNotPossible(Torronix.ApciPlus.Error.ValueExportNotPossible innerException)
        : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    /// <inheritdoc />
    public override string Message => innerException.Message;
}
