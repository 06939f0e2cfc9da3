/*
 * Pairs a file path on the tester side with one on the server.
 */
namespace Torronix.ApciPlus.Architecture.Commands.FileTransfer;

public interface IFileTransferEntity
{
	string TesterFilePath { get; }
	string ServerFilePath { get; }
}
