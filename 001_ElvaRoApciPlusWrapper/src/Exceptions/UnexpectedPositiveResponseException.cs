using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Thrown when an unexpedted positive response was received.
/// <para>This can happen if the response does not have the gexpected service id.</para>
/// </summary>
[Serializable]
[ErrorCode(20067)]
public class UnexpectedPositiveResponseException : ApciPlusWrapperException
{
    /// <summary>
    /// Source of the message this exception reports, including the unexpected service id case.
    /// </summary>
    private readonly Torronix.ApciPlus.Error.UnexpectedPositiveResponseException innerException;

    /// <summary>
    /// Internal, so only this library creates it. A null inner exception throws immediately instead
    /// of failing later when the message is read.
    /// </summary>
    internal UnexpectedPositiveResponseException(Torronix.ApciPlus.Error.UnexpectedPositiveResponseException innerException)
        : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    /// <inheritdoc />
    public override string Message => innerException.Message;
}
