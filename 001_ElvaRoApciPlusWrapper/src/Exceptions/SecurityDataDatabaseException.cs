/*
 * Wraps the library's security data database exception in this wrapper's hierarchy.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Thrown for all database exceptions.
/// </summary>
[Serializable]
[ErrorCode(20174)]
public class SecurityDataDatabaseException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Data.Exceptions.SecurityDataDatabaseException innerException;

    /// <summary>
    /// Unlike the other wrappers, this class does not override Message, so the text shown comes
    /// from ApciPlusWrapperException.
    /// </summary>
    internal SecurityDataDatabaseException
        (Torronix.ApciPlus.Data.Exceptions.SecurityDataDatabaseException innerException)
        : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }
}
