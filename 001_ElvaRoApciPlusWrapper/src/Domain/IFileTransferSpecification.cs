/*
 * A read-only list of the file entities that one transfer covers.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IFileTransferSpecification
    {
        IReadOnlyList<IFileTransferEntity> Files { get; }
    }
}
