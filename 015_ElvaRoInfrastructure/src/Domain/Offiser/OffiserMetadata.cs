using Newtonsoft.Json;
using ElvaRo.Core.ValueObjects.PackageAggregate;

namespace ElvaRo.Infrastructure.Domain.Offiser;

public class OffiserHttpContent
{
    public IReadOnlyList<OffiserHttpHeader> Headers { get; set; }
}

public class OffiserHttpHeader
{
    public string Key { get; set; }

    /// <summary>
    /// A header key can carry several values.
    /// </summary>
    public IReadOnlyList<string> Value { get; set; }
}

public class OffiserHttpMethod
{
    public string Method { get; set; }
}

public class OffiserHttpRequestMessage
{
    public string Version { get; set; }

    public string VersionPolicy { get; set; }

    public OffiserHttpContent Content { get; set; }

    public OffiserHttpMethod Method { get; set; }

    public string RequestUri { get; set; }

    public IReadOnlyList<OffiserHttpHeader> Headers { get; set; }
}

public class FileMap
{
    public string Id { get; set; }

    /// <summary>
    /// Not serialized. It is only available after being set at runtime.
    /// </summary>
    [JsonIgnore]
    public FileInfo ResponseFileInfo { get; set; }

    /// <summary>
    /// The response body is persisted by this file name, not inline, because ResponseBody is
    /// excluded from JSON.
    /// </summary>
    public string ResponseBodyFileName { get; set; }

    [JsonIgnore]
    public string ResponseBody { get; set; }

    public string Url { get; set; }

    public string Method { get; set; }

    public string ContentType { get; set; }

    public string RequestBody { get; set; }

    public string DisplayText { get; set; }

    public OperationPackageStatus Status { get; set; }

    public IReadOnlyDictionary<string, string> ExtraInformation { get; set; }
}

public class OfflineMetadata
{
    public Guid OffiserPackageId { get; set; }
    public ChassisId ChassisId { get; set; }
    public IReadOnlyList<Resource> Resources { get; set; }
    public IReadOnlyList<FileMap> Files { get; set; }
    public DateTime ExpirationDate { get; set; }

    /// <summary>
    /// Directory, AesKey and AesIv are never written with the metadata, so after deserialization
    /// they stay null until assigned.
    /// </summary>
    [JsonIgnore]
    public DirectoryInfo Directory { get; set; }

    public PackageState State { get; set; }

    public IReadOnlyDictionary<string, string> ExtraInformation { get; set; }

    [JsonIgnore]
    public byte[] AesKey { get; set; }
    [JsonIgnore]
    public byte[] AesIv { get; set; }
}

public class Operation
{
    /// <summary>
    /// Action here is the operation-mode type named in the docs below, not a delegate.
    /// </summary>
    public Action Type { get; set; }

    /// <summary>
    /// Gets or sets the Kit Number to be used when in <see cref="Action.ExecuteKitUsingKitNo"/> mode.
    /// </summary>
    public string KitNo { get; set; }

    /// <summary>
    /// Gets or sets the Campaign Number to be used when in <see cref="Action.ExecuteDirectlyOnJump"/> mode.
    /// </summary>
    public string CampaignNo { get; set; }

    /// <summary>
    /// Gets or sets the languages to be used when changing the language of an ECU or the entire vehicle.
    /// </summary>
    public IReadOnlyList<Variant> ChangeLanguageVariants { get; set; }
}
