using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Thrown when the <see cref="Torronix.ApciPlus.Data.ISchemaRepository"/> is unable to find a schema based on <see cref="Torronix.ApciPlus.Data.XmlSchema"/>.<br />
/// </summary>
[Serializable]
[ErrorCode(20041)]
public class XmlSchemaNotExistingException : ApciPlusWrapperException
{
    /// <summary>
    /// Source of the message this exception reports when no schema can be found.
    /// </summary>
    private readonly Torronix.ApciPlus.Error.XmlSchemaNotExistingException innerException;

    /// <summary>
    /// Internal, so only this library creates it. A null inner exception throws immediately instead
    /// of failing later when the message is read.
    /// </summary>
    internal XmlSchemaNotExistingException(Torronix.ApciPlus.Error.XmlSchemaNotExistingException innerException)
        : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    /// <inheritdoc />
    public override string Message => innerException.Message;
}
