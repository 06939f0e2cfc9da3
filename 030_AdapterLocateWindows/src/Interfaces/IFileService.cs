/*
 * Abstracts file access as an existence check, whole-file text read and path join.
 */
namespace AdapterLocate.Windows.Interfaces;

public interface IFileService
{
    bool FileExists(string fileLocation);
    
    string ReadTextFile(string fileLocation);

    string JoinPaths(params string[] paths);
}
