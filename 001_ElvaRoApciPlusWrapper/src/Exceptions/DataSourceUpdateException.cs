/*
 * Obsolete type under error code 20010 that wraps nothing. Its parameterless constructor only sets
 * a fixed message.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[Obsolete("This exception will NOT be used anymore")]
[ElvaRo.SharedKernel.Exceptions.ErrorCode(20010)]
public class DataSourceUpdateException : ApciPlusWrapperException
{
    internal DataSourceUpdateException() : base("This exception does NOT exist anymore")
    {
    }
}
