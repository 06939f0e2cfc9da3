/*
 * Wraps the library's CheckDependenciesException under error code 20026. The internal constructor
 * stores the wrapped instance, and Message returns that instance's text each time.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[global::ElvaRo.SharedKernel.Exceptions.ErrorCode(20026)]
public class CheckDependenciesException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.CheckDependenciesException innerException;

    internal CheckDependenciesException(Torronix.ApciPlus.Error.CheckDependenciesException innerException) :
        base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
