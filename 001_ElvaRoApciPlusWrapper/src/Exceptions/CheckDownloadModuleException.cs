/*
 * Wraps the library's CheckDownloadModuleException under error code 20027. The wrapped instance is
 * kept in a field, and the Message override reads its text.
 */
namespace ElvaRo.ApciPlusWrapper.Exceptions;

[Serializable]
[global::ElvaRo.SharedKernel.Exceptions.ErrorCode(20027)]
public class CheckDownloadModuleException : ApciPlusWrapperException
{
    private readonly Torronix.ApciPlus.Error.CheckDownloadModuleException innerException;

    internal CheckDownloadModuleException(Torronix.ApciPlus.Error.CheckDownloadModuleException innerException) :
        base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        this.innerException = innerException;
    }

    public override string Message => innerException.Message;
}
