using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Security key provided is too long.
/// </summary>
[Serializable]
[ErrorCode(20011)]
[Obsolete("This exception will NOT be used anymore")]
public class SecurityKeyTooLongExcpetion : ApciPlusWrapperException
{
    /// <summary>
    /// Kept only so the error code stays reserved. The fixed message gives no details about a
    /// failure.
    /// </summary>
    internal SecurityKeyTooLongExcpetion()
        : base("This exception does NOT exist anymore")
    {
    }
}
