/*
 * Wraps the library's ConnectException under error code 20002. It has no Message override, so its
 * text is the one the base constructor copied from the wrapped exception.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[global::ElvaRo.SharedKernel.Exceptions.ErrorCode(20002)]
public class ConnectException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.ConnectException innerException;

    internal ConnectException(Torronix.ApciPlus.Error.ConnectException innerException) : base(innerException)
    {
        this.innerException = innerException;
    }
}
