using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Thrown when the app hosting binding is missing in the application's '.exe.config' file. 
/// </summary>
[Serializable]
[ErrorCode(20122)]
public class TestBindingMissingException : ApciPlusWrapperException
{
    /// <summary>
    /// Source of the message this exception reports.
    /// </summary>
    private readonly Torronix.ApciPlus.Error.TestBindingMissingException innerException;

    /// <summary>
    /// Internal, so only this library creates it. A null inner exception throws immediately instead
    /// of failing later when the message is read.
    /// </summary>
    internal TestBindingMissingException(Torronix.ApciPlus.Error.TestBindingMissingException innerException)
        : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    /// <inheritdoc />
    public override string Message => innerException.Message;
}
