using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Thrown when updating nodes failed with error code 1 -> invalid parameters
/// </summary>
[Serializable]
[ErrorCode(20013)]
[Obsolete("This exception will NOT be used anymore")]
public class UpdateNodeParametersException : ApciPlusWrapperException
{
    /// <summary>
    /// Kept only so the error code stays reserved. The fixed message carries no failure details.
    /// </summary>
    internal UpdateNodeParametersException()
        : base("This exception does NOT exist anymore")
    {
    }
}
