using AdapterLocate.Windows.Interfaces;

namespace AdapterLocate.Windows.Services;

/// <summary>
/// Plain disk access for the readers and driver loaders.
/// </summary>
public class FileService : IFileService
{
    public bool FileExists(string fileLocation)
        => File.Exists(fileLocation);

    public string ReadTextFile(string fileLocation)
        => File.ReadAllText(fileLocation);

    public string JoinPaths(params string[] paths)
        => Path.Combine(paths);
}
