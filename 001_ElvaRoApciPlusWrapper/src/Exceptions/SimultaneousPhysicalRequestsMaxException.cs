/*
 * Wraps the library exception raised when the limit on simultaneous physical requests is reached,
 * and keeps the library's message.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Thrown when the the maximum of simultanous physical requests is reached.
/// </summary>
[Serializable]
[ErrorCode(20045)]
public class SimultaneousPhysicalRequestsMaxException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.SimultaneousPhysicalRequestsMaxException innerException;

    /// <summary>
    /// A null innerException is rejected with ArgumentNullException in the body, after the base
    /// constructor has already received it.
    /// </summary>
    internal SimultaneousPhysicalRequestsMaxException
        (Torronix.ApciPlus.Error.SimultaneousPhysicalRequestsMaxException innerException)
        : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    /// <inheritdoc />
    public override string Message => innerException.Message;
}
