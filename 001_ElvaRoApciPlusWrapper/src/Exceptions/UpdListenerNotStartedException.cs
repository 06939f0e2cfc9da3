using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Thrown when a protocol class tries to stop a Udp listener by calling the StopListener method already
/// <para>has a Udp listener stopped.</para>
/// </summary>
[Serializable]
[ErrorCode(20170)]
public class UpdListenerNotStartedException : ApciPlusWrapperException
{
    /// <summary>
    /// Wraps an exception from the library's client exceptions namespace, not from its general
    /// error namespace.
    /// </summary>
    private readonly Torronix.ApciPlus.Vocom2Rp1210Client.Exceptions.UpdListenerNotStartedException innerException;

    /// <summary>
    /// Internal, so only this library creates it. A null inner exception throws immediately instead
    /// of failing later when the message is read.
    /// </summary>
    internal UpdListenerNotStartedException(Torronix.ApciPlus.Vocom2Rp1210Client.Exceptions.UpdListenerNotStartedException innerException)
        : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    /// <inheritdoc />
    public override string Message => innerException.Message;
}
