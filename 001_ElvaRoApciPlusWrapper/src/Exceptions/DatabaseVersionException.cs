/*
 * Obsolete type under error code 20009 that wraps nothing. Its parameterless constructor only sets
 * a fixed message.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[Obsolete("This exception will NOT be used anymore")]
[ElvaRo.SharedKernel.Exceptions.ErrorCode(20009)]
public class DatabaseVersionException : ApciPlusWrapperException
{
    internal DatabaseVersionException() : base("This exception does NOT exist anymore")
    {
    }
}
