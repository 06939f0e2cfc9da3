using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Thrown when the xml parser can't parse an xml file.
/// </summary>
[Serializable]
[ErrorCode(20102)]
public class XmlParseException : ApciPlusWrapperException
{
    /// <summary>
    /// Source of the message this exception reports.
    /// </summary>
    private readonly Torronix.ApciPlus.Error.XmlParseException innerException;

    /// <summary>
    /// Internal, so only this library creates it. A null inner exception is rejected at once.
    /// </summary>
    internal XmlParseException(Torronix.ApciPlus.Error.XmlParseException innerException)
        : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    /// <inheritdoc />
    public override string Message => innerException.Message;
}
