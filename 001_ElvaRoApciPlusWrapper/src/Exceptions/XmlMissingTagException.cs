using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Thrown when an element is missing but required to function.
/// </summary>
[Serializable]
[ErrorCode(20152)]
public class XmlMissingTagException : ApciPlusWrapperException
{
    /// <summary>
    /// Source of the message this exception reports.
    /// </summary>
    private readonly Torronix.ApciPlus.Error.XmlMissingTagException innerException;

    /// <summary>
    /// Internal, so only this library creates it. A null inner exception is rejected at once.
    /// </summary>
    internal XmlMissingTagException(Torronix.ApciPlus.Error.XmlMissingTagException innerException)
        : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    /// <inheritdoc />
    public override string Message => innerException.Message;
}
