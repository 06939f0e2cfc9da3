#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Dordera.ProdCom.Proto {
  /// <summary>Holder for reflection information generated from faults.proto</summary>
  public static class FaultsReflection {

    #region Descriptor
    /// <summary>
    /// Holds the linked descriptor. It stays null only until the static constructor finishes and is
    /// assigned exactly once, inside that constructor, so no reader outside the class can see it
    /// unset.
    /// </summary>
    private static pbr::FileDescriptor descriptor;
    /// <summary>
    /// Read-only accessor with no lazy logic of its own. The CLR guarantees that the static
    /// constructor has run before this getter returns, so callers always get the fully linked
    /// descriptor. If that constructor threw, every access here rethrows a
    /// TypeInitializationException instead.
    /// </summary>
    public static pbr::FileDescriptor Descriptor => descriptor;

    /// <summary>
    /// Runs once per application domain, under the CLR's thread-safe type initialization.
    /// Concurrent first readers of Descriptor wait for it to finish rather than seeing a partly
    /// built descriptor. Any exception thrown here, from decoding or from linking, leaves the whole
    /// class unusable for the rest of the process.
    /// </summary>
    static FaultsReflection() {
      // The string pieces only form valid base64 once they are concatenated in this exact order.
      // Inserting, dropping or reordering a piece corrupts the bytes. Convert.FromBase64String
      // then throws a FormatException if the text is malformed, or the descriptor parse below
      // fails on the bad bytes. The decoded bytes are a serialized descriptor, and nothing else in
      // this class reads them.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
        "CgxmYXVsdHMucHJvdG8SBmZhdWx0cxoeZ29vZ2xlL3Byb3RvYnVmL3dyYXBw",
        "ZXJzLnByb3RvGgxlcnJvcnMucHJvdG8aC25vZGVzLnByb3RvGhBwYXJhbWV0",
        "ZXJzLnByb3RvGgx2YWx1ZXMucHJvdG8iuAQKBUZhdWx0Ei4KD25vZGVfaWRl",
        "bnRpZmllchgBIAEoCzIVLm5vZGVzLk5vZGVJZGVudGlmaWVyEj4KFmoxNTg3",
        "X2ZhdWx0X2lkZW50aWZpZXIYAiABKAsyHC5mYXVsdHMuSjE1ODdGYXVsdElk",
        "ZW50aWZpZXJIABJEChlpc28xNDIyOV9mYXVsdF9pZGVudGlmaWVyGAMgASgL",
        "Mh8uZmF1bHRzLklzbzE0MjI5RmF1bHRJZGVudGlmaWVySAASPgoWajE5Mzlf",
        "ZmF1bHRfaWRlbnRpZmllchgEIAEoCzIcLmZhdWx0cy5KMTkzOUZhdWx0SWRl",
        "bnRpZmllckgAEjQKEnZvbHZvX2ZhdWx0X3N0YXR1cxgFIAEoDjIYLmZhdWx0",
        "cy5Wb2x2b0ZhdWx0U3RhdHVzEiwKC3N0YXR1c19ieXRlGAYgASgLMhcuZmF1",
        "bHRzLkZhdWx0U3RhdHVzQnl0ZRIwCg1leHRlbmRlZF9kYXRhGAcgASgLMhku",
        "ZmF1bHRzLkZhdWx0RXh0ZW5kZWREYXRhEkEKGGoxNTg3X2ZhdWx0X2ZyZWV6",
        "ZV9mcmFtZRgIIAEoCzIdLmZhdWx0cy5KMTU4N0ZhdWx0RnJlZXplRnJhbWVI",
        "ARJAChdpc28xNDIyOV9mYXVsdF9zbmFwc2hvdBgJIAEoCzIdLmZhdWx0cy5J",
        "c28xNDIyOUZhdWx0U25hcHNob3RIAUISChBmYXVsdF9pZGVudGlmaWVyQgoK",
        "CHNuYXBzaG90IqABCg1GYXVsdFNuYXBzaG90EkEKGGoxNTg3X2ZhdWx0X2Zy",
        "ZWV6ZV9mcmFtZRgBIAEoCzIdLmZhdWx0cy5KMTU4N0ZhdWx0RnJlZXplRnJh",
        "bWVIABJAChdpc28xNDIyOV9mYXVsdF9zbmFwc2hvdBgCIAEoCzIdLmZhdWx0",
        "cy5Jc28xNDIyOUZhdWx0U25hcHNob3RIAEIKCghzbmFwc2hvdCLlAQoPRmF1",
        "bHRJZGVudGlmaWVyEj4KFmoxNTg3X2ZhdWx0X2lkZW50aWZpZXIYASABKAsy",
        "HC5mYXVsdHMuSjE1ODdGYXVsdElkZW50aWZpZXJIABJEChlpc28xNDIyOV9m",
        "YXVsdF9pZGVudGlmaWVyGAIgASgLMh8uZmF1bHRzLklzbzE0MjI5RmF1bHRJ",
        "ZGVudGlmaWVySAASPgoWajE5MzlfZmF1bHRfaWRlbnRpZmllchgDIAEoCzIc",
        "LmZhdWx0cy5KMTkzOUZhdWx0SWRlbnRpZmllckgAQgwKCmlkZW50aWZpZXIi",
        "cQoUSjE1ODdGYXVsdElkZW50aWZpZXISJAoEdHlwZRgBIAEoDjIWLmZhdWx0",
        "cy5KMTU4N0ZhdWx0VHlwZRISCgppZGVudGlmaWVyGAIgASgFEh8KF2ZhaWx1",
        "cmVfbW9kZV9pZGVudGlmaWVyGAMgASgFIsoBChdJc28xNDIyOUZhdWx0SWRl",
        "bnRpZmllchJCChxkaWFnbm9zdGljX29iamVjdF9pZGVudGlmaWVyGAEgASgL",
        "MhwuZ29vZ2xlLnByb3RvYnVmLlN0cmluZ1ZhbHVlElAKKmZhaWx1cmVfY29t",
        "cG9uZW50X2lkZW50aWZpZXJfZGlzcGxheV92YWx1ZRgCIAEoCzIcLmdvb2ds",
        "ZS5wcm90b2J1Zi5TdHJpbmdWYWx1ZRIZChFmYWlsdXJlX3R5cGVfYnl0ZRgD",
        "IAEoBSJZChRKMTkzOUZhdWx0SWRlbnRpZmllchIgChhzdXNwZWN0X3BhcmFt",
        "ZXRlcl9udW1iZXIYASABKAUSHwoXZmFpbHVyZV9tb2RlX2lkZW50aWZpZXIY",
        "AiABKAUiSQoJSjE5MzlMYW1wEhEKCWlzX2FjdGl2ZRgBIAEoCBIpCgxmbGFz",
        "aF9zdGF0dXMYAiABKA4yEy5mYXVsdHMuRmxhc2hTdGF0dXMi+gEKCkoxOTM5",
        "TGFtcHMSMwoPbm9kZV9pZGVudGlmaWVyGAEgASgLMhoubm9kZXMuSjE5MzlO",
        "b2RlSWRlbnRpZmllchI1ChptYWxmdW5jdGlvbl9pbmRpY2F0b3JfbGFtcBgC",
        "IAEoCzIRLmZhdWx0cy5KMTkzOUxhbXASLQoSYW1iZXJfd2FybmluZ19sYW1w",
        "GAMgASgLMhEuZmF1bHRzLkoxOTM5TGFtcBIoCg1yZWRfc3RvcF9sYW1wGAQg",
        "ASgLMhEuZmF1bHRzLkoxOTM5TGFtcBInCgxwcm90ZWN0X2xhbXAYBSABKAsy",
        "ES5mYXVsdHMuSjE5MzlMYW1wIrgCCg9GYXVsdFN0YXR1c0J5dGUSEQoJcmF3",
        "X3ZhbHVlGAEgASgNEhMKC3Rlc3RfZmFpbGVkGAIgASgIEigKIHRlc3RfZmFp",
        "bGVkX3RoaXNfb3BlcmF0aW9uX2N5Y2xlGAMgASgIEhMKC3BlbmRpbmdfZHRj",
        "GAQgASgIEhUKDWNvbmZpcm1lZF9kdGMYBSABKAgSKwojdGVzdF9ub3RfY29t",
        "cGxldGVkX3NpbmNlX2xhc3RfY2xlYXIYBiABKAgSJAocdGVzdF9mYWlsZWRf",
        "c2luY2VfbGFzdF9jbGVhchgHIAEoCBIvCid0ZXN0X25vdF9jb21wbGV0ZWRf",
        "dGhpc19vcGVyYXRpb25fY3ljbGUYCCABKAgSIwobd2FybmluZ19pbmRpY2F0",
        "b3JfcmVxdWVzdGVkGAkgASgIIsICChFGYXVsdEV4dGVuZGVkRGF0YRI2ChBm",
        "aXJzdF9vY2N1cnJlbmNlGAEgASgLMhwuZ29vZ2xlLnByb3RvYnVmLlN0cmlu",
        "Z1ZhbHVlEjUKD2xhc3Rfb2NjdXJyZW5jZRgCIAEoCzIcLmdvb2dsZS5wcm90",
        "b2J1Zi5TdHJpbmdWYWx1ZRI1ChBvY2N1cnJlbmNlX2NvdW50GAMgASgLMhsu",
        "Z29vZ2xlLnByb3RvYnVmLkludDMyVmFsdWUSQwodZW5naW5lX2hvdXJzX2Zp",
        "cnN0X29jY3VycmVuY2UYBCABKAsyHC5nb29nbGUucHJvdG9idWYuRG91Ymxl",
        "VmFsdWUSQgocZW5naW5lX2hvdXJzX2xhc3Rfb2NjdXJyZW5jZRgFIAEoCzIc",
        "Lmdvb2dsZS5wcm90b2J1Zi5Eb3VibGVWYWx1ZSJNChVJc28xNDIyOUZhdWx0",
        "U25hcHNob3QSNAoJc25hcHNob3RzGAEgAygLMiEuZmF1bHRzLklzbzE0MjI5",
        "RmF1bHRTbmFwc2hvdERhdGEiYAoVSjE1ODdGYXVsdEZyZWV6ZUZyYW1lEjIK",
        "DGZyZWV6ZV9mcmFtZRgBIAMoCzIcLmZhdWx0cy5KMTU4N0ZyZWV6ZUZyYW1l",
        "RGF0YRITCgt0aW1lX2hlYWRlchgCIAMoBSKyAQoZSXNvMTQyMjlGYXVsdFNu",
        "YXBzaG90RGF0YRI9ChRwYXJhbWV0ZXJfaWRlbnRpZmllchgBIAEoCzIfLnBh",
        "cmFtZXRlcnMuUGFyYW1ldGVySWRlbnRpZmllchIcCgV2YWx1ZRgCIAEoCzIN",
        "LnZhbHVlcy5WYWx1ZRI4ChRzbmFwc2hvdF9yZWNvcmRfdHlwZRgDIAEoDjIa",
        "LmZhdWx0cy5TbmFwc2hvdFJlY29yZFR5cGUiiAEKFEoxNTg3RnJlZXplRnJh",
        "bWVEYXRhEj0KFHBhcmFtZXRlcl9pZGVudGlmaWVyGAEgASgLMh8ucGFyYW1l",
        "dGVycy5QYXJhbWV0ZXJJZGVudGlmaWVyEjEKBXZhbHVlGAIgAygLMiIuZmF1",
        "bHRzLkoxNTg3RmF1bHRGcmVlemVGcmFtZVZhbHVlIkwKGkoxNTg3RmF1bHRG",
        "cmVlemVGcmFtZVZhbHVlEhwKBXZhbHVlGAEgASgLMg0udmFsdWVzLlZhbHVl",
        "EhAKCGlzX3ZhbGlkGAIgASgIIqMBCg1GYXVsdHNSZWFkb3V0EhwKBWZhdWx0",
        "GAEgASgLMg0uZmF1bHRzLkZhdWx0EiYKBWxhbXBzGAIgASgLMhIuZmF1bHRz",
        "LkoxOTM5TGFtcHNIAIgBARIwCg1yZWFkb3V0X2Vycm9yGAMgASgLMhQuZXJy",
        "b3JzLlByb2RDb21FcnJvckgBiAEBQggKBl9sYW1wc0IQCg5fcmVhZG91dF9l",
        "cnJvcio2Cg5KMTU4N0ZhdWx0VHlwZRIHCgNQSUQQABIICgRQUElEEAESBwoD",
        "U0lEEAISCAoEUFNJRBADKioKC0ZsYXNoU3RhdHVzEggKBFNMT1cQABIICgRG",
        "QVNUEAESBwoDT0ZGEAMqYQoQVm9sdm9GYXVsdFN0YXR1cxIKCgZBQ1RJVkUQ",
        "ABIMCghJTkFDVElWRRABEhMKD0lOQUNUSVZFX0hFQUxFRBACEg8KC1ZFUklG",
        "SUVEX09LEAMSDQoJVU5ERUZJTkVEEAQqgQEKEEZhdWx0UmVhZG91dFR5cGUS",
        "EgoOSU5DTFVERV9BQ1RJVkUQABIUChBJTkNMVURFX0lOQUNUSVZFEAESGwoX",
        "SU5DTFVERV9JTkFDVElWRV9IRUFMRUQQAhIXChNJTkNMVURFX1ZFUklGSUVE",
        "X09LEAMSDQoJTk9fRklMVEVSEAQqUQoSU25hcHNob3RSZWNvcmRUeXBlEhkK",
        "FVNUT1JFRF9XSEVOX0NPTkZJUk1FRBAAEhcKE1NUT1JFRF9BVF9QUkVGQUlM",
        "RUQQARIHCgNBTEwQAkIVqgISR2RzcC5Qcm9kQ29tLlByb3RvYgZwcm90bzM="));
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.WrappersReflection.Descriptor, global::Dordera.ProdCom.Proto.ErrorsReflection.Descriptor, global::Dordera.ProdCom.Proto.NodesReflection.Descriptor, global::Dordera.ProdCom.Proto.ParametersReflection.Descriptor, global::Dordera.ProdCom.Proto.ValuesReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Dordera.ProdCom.Proto.J1587FaultType), typeof(global::Dordera.ProdCom.Proto.FlashStatus), typeof(global::Dordera.ProdCom.Proto.TorronixFaultStatus), typeof(global::Dordera.ProdCom.Proto.FaultReadoutType), typeof(global::Dordera.ProdCom.Proto.SnapshotRecordType), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Dordera.ProdCom.Proto.Fault), global::Dordera.ProdCom.Proto.Fault.Parser, new[]{ "NodeIdentifier", "J1587FaultIdentifier", "Iso14229FaultIdentifier", "J1939FaultIdentifier", "TorronixFaultStatus", "StatusByte", "ExtendedData", "J1587FaultFreezeFrame", "Iso14229FaultSnapshot" }, new[]{ "FaultIdentifier", "Snapshot" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dordera.ProdCom.Proto.FaultSnapshot), global::Dordera.ProdCom.Proto.FaultSnapshot.Parser, new[]{ "J1587FaultFreezeFrame", "Iso14229FaultSnapshot" }, new[]{ "Snapshot" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dordera.ProdCom.Proto.FaultIdentifier), global::Dordera.ProdCom.Proto.FaultIdentifier.Parser, new[]{ "J1587FaultIdentifier", "Iso14229FaultIdentifier", "J1939FaultIdentifier" }, new[]{ "Identifier" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dordera.ProdCom.Proto.J1587FaultIdentifier), global::Dordera.ProdCom.Proto.J1587FaultIdentifier.Parser, new[]{ "Type", "Identifier", "FailureModeIdentifier" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dordera.ProdCom.Proto.Iso14229FaultIdentifier), global::Dordera.ProdCom.Proto.Iso14229FaultIdentifier.Parser, new[]{ "DiagnosticObjectIdentifier", "FailureComponentIdentifierDisplayValue", "FailureTypeByte" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dordera.ProdCom.Proto.J1939FaultIdentifier), global::Dordera.ProdCom.Proto.J1939FaultIdentifier.Parser, new[]{ "SuspectParameterNumber", "FailureModeIdentifier" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dordera.ProdCom.Proto.J1939Lamp), global::Dordera.ProdCom.Proto.J1939Lamp.Parser, new[]{ "IsActive", "FlashStatus" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dordera.ProdCom.Proto.J1939Lamps), global::Dordera.ProdCom.Proto.J1939Lamps.Parser, new[]{ "NodeIdentifier", "MalfunctionIndicatorLamp", "AmberWarningLamp", "RedStopLamp", "ProtectLamp" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dordera.ProdCom.Proto.FaultStatusByte), global::Dordera.ProdCom.Proto.FaultStatusByte.Parser, new[]{ "RawValue", "TestFailed", "TestFailedThisOperationCycle", "PendingDtc", "ConfirmedDtc", "TestNotCompletedSinceLastClear", "TestFailedSinceLastClear", "TestNotCompletedThisOperationCycle", "WarningIndicatorRequested" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dordera.ProdCom.Proto.FaultExtendedData), global::Dordera.ProdCom.Proto.FaultExtendedData.Parser, new[]{ "FirstOccurrence", "LastOccurrence", "OccurrenceCount", "EngineHoursFirstOccurrence", "EngineHoursLastOccurrence" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dordera.ProdCom.Proto.Iso14229FaultSnapshot), global::Dordera.ProdCom.Proto.Iso14229FaultSnapshot.Parser, new[]{ "Snapshots" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dordera.ProdCom.Proto.J1587FaultFreezeFrame), global::Dordera.ProdCom.Proto.J1587FaultFreezeFrame.Parser, new[]{ "FreezeFrame", "TimeHeader" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dordera.ProdCom.Proto.Iso14229FaultSnapshotData), global::Dordera.ProdCom.Proto.Iso14229FaultSnapshotData.Parser, new[]{ "ParameterIdentifier", "Value", "SnapshotRecordType" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dordera.ProdCom.Proto.J1587FreezeFrameData), global::Dordera.ProdCom.Proto.J1587FreezeFrameData.Parser, new[]{ "ParameterIdentifier", "Value" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dordera.ProdCom.Proto.J1587FaultFreezeFrameValue), global::Dordera.ProdCom.Proto.J1587FaultFreezeFrameValue.Parser, new[]{ "Value", "IsValid" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dordera.ProdCom.Proto.FaultsReadout), global::Dordera.ProdCom.Proto.FaultsReadout.Parser, new[]{ "Fault", "Lamps", "ReadoutError" }, new[]{ "Lamps", "ReadoutError" }, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion Designer generated code
