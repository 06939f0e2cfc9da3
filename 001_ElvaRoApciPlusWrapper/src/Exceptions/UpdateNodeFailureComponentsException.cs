using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Thrown when updating nodes failed with error code 3 -> failure components
/// </summary>
[Serializable]
[ErrorCode(20012)]
[Obsolete("This exception will NOT be used anymore")]
public class UpdateNodeFailureComponentsException : ApciPlusWrapperException
{
    /// <summary>
    /// Kept only so the error code stays reserved. The fixed message carries no failure details.
    /// </summary>
    internal UpdateNodeFailureComponentsException()
        : base("This exception does NOT exist anymore")
    {
    }
}
