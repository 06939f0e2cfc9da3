/*
 * Reports one file transfer entry with an optional wrapper exception; a null Error records no
 * failure for that entry.
 */
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain;

public class FileTransferEntityResult : IFileTransferEntityResult
{
    public required IFileTransferEntity FileTransferEntity { get; set; }

    public ApciPlusWrapperException? Error { get; set; }
}
