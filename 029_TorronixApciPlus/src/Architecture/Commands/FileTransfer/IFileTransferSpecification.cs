/*
 * A file transfer set is a sequence of tester and server path pairs.
 */
namespace Torronix.ApciPlus.Architecture.Commands.FileTransfer;

public interface IFileTransferSpecification
{
	IEnumerable<IFileTransferEntity> Files { get; }
}
