namespace ElvaRo.Core.Interfaces;

/// <summary>
/// Keeps the finished log files: compresses them and uploads them.
/// </summary>
public interface ILogStorageService : IDisposable
{
    void CompressStoredLogs();

    Task UploadFiles();
}
