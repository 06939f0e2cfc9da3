/*
 * Wraps the library's DecompressException under error code 20083. The internal constructor keeps
 * the wrapped instance, and the Message override returns that instance's text.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[ErrorCode(20083)]
public class DecompressException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.DecompressException innerException;

    internal DecompressException(Torronix.ApciPlus.Error.DecompressException innerException) :
        base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
