using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// A validation error occured while updating a node.
/// </summary>
[Serializable]
[ErrorCode(20014)]
[Obsolete("This exception will NOT be used anymore")]
public class ValidationException : ApciPlusWrapperException
{
    /// <summary>
    /// Kept only so the error code stays reserved. The fixed message carries no failure details.
    /// </summary>
    internal ValidationException()
        : base("This exception does NOT exist anymore")
    {
    }
}
