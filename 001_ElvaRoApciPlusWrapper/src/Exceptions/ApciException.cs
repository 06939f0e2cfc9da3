/*
 * Wraps the library's ApciException under error code 20001. Its public constructor stores the
 * instance without a null check, and ReturnCode and Function expose the wrapped values cast to
 * int.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[global::ElvaRo.SharedKernel.Exceptions.ErrorCode(20001)]
public class ApciException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.ApciWrapper.ApciException innerException;

    public ApciException(Torronix.ApciPlus.ApciWrapper.ApciException innerException) : base(innerException)
    {
        this.innerException = innerException;
    }

    public int ReturnCode => (int)innerException.ReturnCode;

    public int Function => (int)innerException.Function;

    public override string Message => innerException.Message;
}
