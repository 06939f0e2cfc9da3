/*
 * The result for one file transfer entity: the entity it concerns and an Error of the wrapper's
 * exception type.
 */
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IFileTransferEntityResult
    {
        IFileTransferEntity FileTransferEntity { get; }
        ApciPlusWrapperException Error { get; }
    }
}
