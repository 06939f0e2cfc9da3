using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Thrown when the current session is in use by the current test.
/// </summary>
[Serializable]
[ErrorCode(20111)]
public class SessionActiveException<TKey> : ApciPlusWrapperException
{
    /// <summary>
    /// Generic form of the session-active error. It has its own error code, separate from the
    /// non-generic type.
    /// </summary>
    private readonly Torronix.ApciPlus.Error.SessionActiveException<TKey> innerException;

    internal SessionActiveException(Torronix.ApciPlus.Error.SessionActiveException<TKey> innerException)
        : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    /// <inheritdoc />
    public override string Message => innerException.Message;
}
