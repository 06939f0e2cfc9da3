// The backend stand-in's filedist/v1 (see Program.cs): the files of <data>/filedist, a file's name its id. The
// metadata gives size and CRC32 (hex) computed from the file; the download in Url mode hands out the address of
// filedist/v1/content, which this program serves.
using System.IO.Hashing;

namespace BackendApi;

public static partial class Program
{
    static partial void MapFileDist(RouteGroupBuilder api, string dataFolder)
    {
        var folder = Path.Combine(dataFolder, "filedist");
        string? FindFile(string fileId) =>
            Directory.Exists(folder) ? Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileName(f) == fileId) : null;

        api.MapGet("/filedist/v1/metadata", (string fileId) => FindFile(fileId) is { } file
            ? Results.Json(new
            {
                fileId,
                size = new FileInfo(file).Length,
                crc32Checksum = Crc32.HashToUInt32(File.ReadAllBytes(file)).ToString("X8"),
                creationDateUtc = File.GetCreationTimeUtc(file),
            })
            : Results.NotFound());

        api.MapGet("/filedist/v1/download", (HttpRequest request, string fileId, string downloadMode) =>
            FindFile(fileId) is null ? Results.NotFound()
            : downloadMode != "Url" ? Results.BadRequest()
            : Results.Json(new { downloadUrl = $"{request.Scheme}://{request.Host}{request.PathBase}/api/filedist/v1/content?fileId={Uri.EscapeDataString(fileId)}" }));

        api.MapGet("/filedist/v1/content", (string fileId) =>
            FindFile(fileId) is { } file ? Results.File(file, "application/octet-stream") : Results.NotFound());
    }
}
