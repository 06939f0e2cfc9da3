/*
 * Wraps the library's tester-present timeout from the ISO 15765 local handler. Unlike most of its
 * siblings, its source type lives in that handler's namespace rather than the library's error
 * namespace.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Thrown when tester present not received in time for engineering session
/// </summary>
[Serializable]
[ErrorCode(20114)]
public class TesterPresentNotSentInTime : ApciPlusWrapperException
{
    /// <summary>
    /// Message is read from this stored handler exception.
    /// </summary>
    private readonly Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler.TesterPresentNotSentInTime innerException;

    internal TesterPresentNotSentInTime(Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler.TesterPresentNotSentInTime innerException)
        : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    /// <inheritdoc />
    public override string Message => innerException.Message;
}
