using Torronix.ApciPlus.Architecture.Commands.FileTransfer;

namespace Torronix.ApciPlus.Tea2Plus.Commands.FileTransfer;

/// <summary>
/// Specifies a file to transfer and where to transfer it to from its tester source location.
/// </summary>
public class FileTransferEntity : IFileTransferEntity
{
    /// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="testerFilePath">Tester (ie. this applications) file path.</param>
	/// <param name="serverFilePath">ECU and backend file path to store it at in flash.</param>
    public FileTransferEntity(string testerFilePath, string serverFilePath)
    {
        // Both paths are stored as given, with no checks.
        TesterFilePath = testerFilePath;
        ServerFilePath = serverFilePath;
    }

    /// <summary>
    /// Tester (ie. this applications) file path.
    /// </summary>
    public string TesterFilePath { get; }

    /// <summary>
    /// ECU and backend file path to store it at in flash.
    /// </summary>
    public string ServerFilePath { get; }
}
