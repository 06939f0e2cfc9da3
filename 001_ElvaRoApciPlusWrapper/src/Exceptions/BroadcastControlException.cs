/*
 * Wraps the library's BroadcastControlException under error code 20022. The internal constructor
 * stores the wrapped instance, and Message reads its text each time it is accessed.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[global::ElvaRo.SharedKernel.Exceptions.ErrorCode(20022)]
public class BroadcastControlException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.BroadcastControlException innerException;

    internal BroadcastControlException(Torronix.ApciPlus.Error.BroadcastControlException innerException) :
        base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
