using System.Text.Json.Serialization;

namespace Torronix.ApciPlus.Data;

/// <summary>
/// Path, size and write time of a .db7 file, saved in its cache folder ("fileinfo") to tell
/// whether the extracted cache still belongs to the file.
/// </summary>
public class Db7FileInfo
{
	public string FullPath { get; set; } = null!;
	public long FileSize { get; set; }
	public DateTime ModifiedDate { get; set; }
}

[JsonSerializable(typeof(Db7FileInfo))]
internal partial class Db7FileInfoJsonContext : JsonSerializerContext;
