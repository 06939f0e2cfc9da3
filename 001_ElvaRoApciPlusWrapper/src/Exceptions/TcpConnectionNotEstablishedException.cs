/*
 * Wraps the library exception for a TCP connection that could not be established, so callers
 * handle it as a wrapper exception.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Thrown when the TCP connection could not be established.
/// </summary>
[Serializable]
[ErrorCode(20126)]
public class TcpConnectionNotEstablishedException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.TcpConnectionNotEstablishedException innerException;

    /// <summary>
    /// The constructor is internal, so only code inside this assembly converts the library
    /// exception into this type.
    /// </summary>
    internal TcpConnectionNotEstablishedException(Torronix.ApciPlus.Error.TcpConnectionNotEstablishedException innerException)
        : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    /// <inheritdoc />
    public override string Message => innerException.Message;
}
