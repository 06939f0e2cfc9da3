/*
 * Pairs a tester-side file path with a server-side file path; both are required.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class FileTransferEntity : IFileTransferEntity
{
    public required string TesterFilePath { get; set; }

    public required string ServerFilePath { get; set; }
}
