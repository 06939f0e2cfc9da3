using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Thrown when a protocol class tries to start a Udp listener by calling the StartListener method already
/// <para>has a Udp listener started.</para>
/// </summary>
[Serializable]
[ErrorCode(20172)]
public class UdpListenerAlreadyStartedException : ApciPlusWrapperException
{
    /// <summary>
    /// Wraps an exception from the library's client exceptions namespace, not from its general
    /// error namespace.
    /// </summary>
    private readonly Torronix.ApciPlus.Vocom2Rp1210Client.Exceptions.UdpListenerAlreadyStartedException innerException;

    /// <summary>
    /// Internal, so only this library creates it. A null inner exception throws immediately instead
    /// of failing later when the message is read.
    /// </summary>
    internal UdpListenerAlreadyStartedException(Torronix.ApciPlus.Vocom2Rp1210Client.Exceptions.UdpListenerAlreadyStartedException innerException)
        : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    /// <inheritdoc />
    public override string Message => innerException.Message;
}
