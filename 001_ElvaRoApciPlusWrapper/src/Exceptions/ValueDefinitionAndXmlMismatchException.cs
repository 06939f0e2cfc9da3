using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Thrown when the value type during runtime does not match the value type definition from the value definition xml.
/// </summary>
[Serializable]
[ErrorCode(20081)]
public class ValueDefinitionAndXmlMismatchException : ApciPlusWrapperException
{
    /// <summary>
    /// Source of the message this exception reports.
    /// </summary>
    private readonly Torronix.ApciPlus.Error.ValueDefinitionAndXmlMismatchException innerException;

    /// <summary>
    /// Internal, so only this library creates it. A null inner exception throws immediately instead
    /// of failing later when the message is read, keeping the message.
    /// </summary>
    internal ValueDefinitionAndXmlMismatchException(Torronix.ApciPlus.Error.ValueDefinitionAndXmlMismatchException innerException)
        : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    /// <inheritdoc />
    public override string Message => innerException.Message;
}
