/*
 * Pairs a file path on the tester with a file path on the server.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IFileTransferEntity
    {
        string TesterFilePath { get; }
        string ServerFilePath { get; }
    }
}
