/*
 * Defines data shapes for JSON storage: two algorithm enums, a MainSoftware record whose
 * properties map to snake_case JSON keys, and an FcToDtc entry. A source-generated serializer
 * context is set to write enums as strings and covers the listed enum types and DatabaseMsw.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Data.Json;

public enum HashAlgorithm
{
  Md5Base64,
  Md5Hex
}

public enum KeyTypeAlgorithm
{
  Rsa,
  Ecdsa,
  Ed25519
}

public class MainSoftware
{
  /// <summary>
  /// Starting each bag empty means a new instance, or one read from JSON without these keys, holds
  /// no null collections.
  /// </summary>
  public MainSoftware()
  {
    EcuFc = [];
    EcuFcDtc = [];
    FcToDtc = [];
  }

  [JsonPropertyName("license_owner")]
  public string LicenseOwner { get; set; } = null!;

  /// <summary>
  /// These defaults stay whenever the JSON omits the key, and both values are strings rather than
  /// numbers.
  /// </summary>
  [JsonPropertyName("mw_release_candidate")]
  public string ReleaseCandidate { get; set; } = "1";

  [JsonPropertyName("version")]
  public string Version { get; set; } = "1.0";

  [JsonPropertyName("ecu_fcs")]
  // ConcurrentBag does not allow lookup by key
  public ConcurrentBag<EcuFc> EcuFc { get; set; }

  [JsonPropertyName("ecu_fcs_dtcs")]
  // ConcurrentBag does not allow lookup by key
  public ConcurrentBag<EcuFcDtc> EcuFcDtc { get; set; }

  [JsonPropertyName("fc_to_dtc")]
  // ConcurrentBag does not allow lookup by key
  public ConcurrentBag<FcToDtc> FcToDtc { get; set; }
}

/// <summary>
/// fc_to_dtc
/// </summary>
public class FcToDtc
{
  public byte FailureTypeByte { get; set; }

  /// <summary>
  /// Being nullable, the severity can be absent instead of zero.
  /// </summary>
  public int? SovdSeverity { get; set; }

  public string AuthorizedUsageGroups { get; set; } = null!;
}

[JsonSourceGenerationOptions(UseStringEnumConverter = true)]
[JsonSerializable(typeof(ParameterAccessType))]
[JsonSerializable(typeof(PolicyFlags))]
[JsonSerializable(typeof(PresentationFlags))]
[JsonSerializable(typeof(AccessModeType))]
[JsonSerializable(typeof(ModuleType))]
[JsonSerializable(typeof(DatabaseMsw))]
internal partial class DatabaseMswJsonContext : JsonSerializerContext
{
}
