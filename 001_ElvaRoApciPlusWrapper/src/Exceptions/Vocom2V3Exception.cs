/*
 * Wraps the library's Vocom V3 RP1210 client exception, taken from the client's own exception
 * namespace, and forwards its message.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Thrown for rp1210 vocom V3 errors.
/// </summary>
[Serializable]
[ErrorCode(20048)]
public class Vocom2V3Exception : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Vocom2Rp1210Client.Exceptions.Vocom2V3Exception innerException;

    internal Vocom2V3Exception(Torronix.ApciPlus.Vocom2Rp1210Client.Exceptions.Vocom2V3Exception innerException)
        : base(innerException)
    {
        // The null check on innerException throws ArgumentNullException before the field is
        // assigned.
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    /// <inheritdoc />
    public override string Message => innerException.Message;
}
