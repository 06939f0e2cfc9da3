/*
 * Lists the file entries for one transfer as a required read-only list.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class FileTransferSpecification : IFileTransferSpecification
{
    public required IReadOnlyList<IFileTransferEntity> Files { get; set; }
}
