/*
 * Wraps the library's RP1210 ini-file-not-found exception in this wrapper's hierarchy and passes
 * its message through unchanged.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Thrown when the RP1210 ini file is not found.
/// </summary>
[Serializable]
[ErrorCode(20163)]
public class Rp1210IniFileNotFoundException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.Rp1210IniFileNotFoundException innerException;

    /// <summary>
    /// The library exception is kept so that Message reads it on each access instead of copying the
    /// text.
    /// </summary>
    internal Rp1210IniFileNotFoundException(Torronix.ApciPlus.Error.Rp1210IniFileNotFoundException innerException)
        : base (innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    /// <inheritdoc />
    public override string Message => innerException.Message;
}
