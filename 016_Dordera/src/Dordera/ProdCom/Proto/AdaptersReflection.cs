#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Dordera.ProdCom.Proto {
/// <summary>
/// Holds no instance state and cannot be instantiated, being static. Its one public member is
/// Descriptor, and all work sits in the type initializer, so the first read of Descriptor bears the
/// full cost of decoding and linking the schema and later reads cost only a field load.
/// </summary>
public static class AdaptersReflection {

  #region Descriptor
  /// <summary>
  /// Returns the cached descriptor. The CLR runs the static constructor before this getter first
  /// executes, so the value is already built when read. If that constructor threw, for example on a
  /// malformed Base64 chunk or an unresolved type reference, the type stays unusable and every read
  /// raises TypeInitializationException rather than yielding null.
  /// </summary>
  public static pbr::FileDescriptor Descriptor {
    // A plain field read with no null check or lock: the type initializer has already completed by
    // the time this runs, so no caller can observe the field before it is assigned.
    get { return descriptor; }
  }
  /// <summary>
  /// Assigned exactly once, by the static constructor, and never reassigned, so every read of
  /// Descriptor within the process returns the same FileDescriptor instance, and the enum and
  /// message descriptors reached through it stay fixed once built.
  /// </summary>
  private static pbr::FileDescriptor descriptor;

  /// <summary>
  /// The CLR runs this body once, before first access to any static member, and blocks other
  /// threads touching the class until it finishes. All of the file's enums and messages are built
  /// together in this single pass, which lets the references between them resolve against one
  /// another before any of them is handed out.
  /// </summary>
  static AdaptersReflection() {
    // The bytes are a serialized FileDescriptorProto split across short literals. string.Concat
    // restores the single Base64 text before Convert.FromBase64String decodes it, so chunk
    // boundaries carry no meaning but chunk order does. A bad character or wrong padding raises
    // FormatException here, which aborts type initialization. The schema and the CLR type table
    // below must describe the same enums and messages in the same order, so editing one without
    // the other breaks construction or reflection.
    byte[] descriptorData = global::System.Convert.FromBase64String(
        string.Concat(
          "Cg5hZGFwdGVycy5wcm90bxIIYWRhcHRlcnMaHmdvb2dsZS9wcm90b2J1Zi93",
          "cmFwcGVycy5wcm90bxoNcHJvZHVjdC5wcm90byLZAQoNVm9jb20yQWRhcHRl",
          "chIwCgppcF9hZGRyZXNzGAEgASgLMhwuZ29vZ2xlLnByb3RvYnVmLlN0cmlu",
          "Z1ZhbHVlEiIKBHR5cGUYAiABKA4yFC5hZGFwdGVycy5Wb2NvbTJUeXBlEj0K",
          "FWF1dGhlbnRpY2F0aW9uX21ldGhvZBgDIAEoDjIeLmFkYXB0ZXJzLkF1dGhl",
          "bnRpY2F0aW9uTWV0aG9kEjMKDXNlcmlhbF9udW1iZXIYBCABKAsyHC5nb29n",
          "bGUucHJvdG9idWYuU3RyaW5nVmFsdWUi6wEKFEdlbmVyaWNScDEyMTBBZGFw",
          "dGVyEioKBG5hbWUYASABKAsyHC5nb29nbGUucHJvdG9idWYuU3RyaW5nVmFs",
          "dWUSMQoLZGVzY3JpcHRpb24YAiABKAsyHC5nb29nbGUucHJvdG9idWYuU3Ry",
          "aW5nVmFsdWUSEQoJZGV2aWNlX2lkGAMgASgFEjEKC3JwMTIxMF9uYW1lGAQg",
          "ASgLMhwuZ29vZ2xlLnByb3RvYnVmLlN0cmluZ1ZhbHVlEi4KCGRsbF9wYXRo",
          "GAUgASgLMhwuZ29vZ2xlLnByb3RvYnVmLlN0cmluZ1ZhbHVlIjUKC1NvdmRB",
          "ZGFwdGVyEhIKCmlwX2FkZHJlc3MYASABKAkSEgoKYWNjZXNzX3VybBgCIAEo",
          "CSK+AQoHQWRhcHRlchIyCg92b2NvbV8yX2FkYXB0ZXIYASABKAsyFy5hZGFw",
          "dGVycy5Wb2NvbTJBZGFwdGVySAASQAoWZ2VuZXJpY19ycDEyMTBfYWRhcHRl",
          "chgCIAEoCzIeLmFkYXB0ZXJzLkdlbmVyaWNScDEyMTBBZGFwdGVySAASLQoM",
          "c292ZF9hZGFwdGVyGAMgASgLMhUuYWRhcHRlcnMuU292ZEFkYXB0ZXJIAEIO",
          "CgxhZGFwdGVyX3R5cGUirAEKC0FkYXB0ZXJJbmZvEisKC3ZvY29tMl9pbmZv",
          "GAEgASgLMhQuYWRhcHRlcnMuVm9jb20ySW5mb0gAEjIKC3JwMTIxMF9pbmZv",
          "GAIgASgLMhsuYWRhcHRlcnMuR2VuZXJpY1JwMTIxMEluZm9IABInCglzb3Zk",
          "X2luZm8YAyABKAsyEi5hZGFwdGVycy5Tb3ZkSW5mb0gAQhMKEWFkYXB0ZXJf",
          "aW5mb190eXBlIrsKChFHZW5lcmljUnAxMjEwSW5mbxIqCgRuYW1lGAEgASgL",
          "MhwuZ29vZ2xlLnByb3RvYnVmLlN0cmluZ1ZhbHVlEi0KB3ZlcnNpb24YAiAB",
          "KAsyHC5nb29nbGUucHJvdG9idWYuU3RyaW5nVmFsdWUSKwoMYWRhcHRlcl90",
          "eXBlGAMgASgOMhUuYWRhcHRlcnMuQWRhcHRlclR5cGUSGwoTYXV0b19kZXRl",
          "Y3RfY2FwYWJsZRgEIAEoCBIiChpudW1iZXJfb2ZfcnRzX2N0c19zZXNzaW9u",
          "cxgFIAEoBRIdChVjYW5fZm9ybWF0c19zdXBwb3J0ZWQYBiADKAUSFwoPajE5",
          "MzlfYWRkcmVzc2VzGAcgASgFEhUKDWNhbl9hdXRvX2JhdWQYCCABKAgSHwoX",
          "ajE3MDhfZm9ybWF0c19zdXBwb3J0ZWQYCSADKAUSIgoaaXNvMTU3NjVfZm9y",
          "bWF0c19zdXBwb3J0ZWQYCiADKAUSPwoScHJvdG9jb2xfaW5mb19saXN0GAsg",
          "AygLMiMuYWRhcHRlcnMuR2VuZXJpY1JwMTIxMFByb3RvY29sSW5mbxI7ChBk",
          "ZXZpY2VfaW5mb19saXN0GAwgAygLMiEuYWRhcHRlcnMuR2VuZXJpY1JwMTIx",
          "MERldmljZUluZm8SGAoQdGltZXN0YW1wX3dlaWdodBgNIAEoBRIxCgtkcml2",
          "ZXJfcGF0aBgOIAEoCzIcLmdvb2dsZS5wcm90b2J1Zi5TdHJpbmdWYWx1ZRIs",
          "CgZycDEyMTAYDyABKAsyHC5nb29nbGUucHJvdG9idWYuU3RyaW5nVmFsdWUS",
          "LwoJYWRkcmVzc18xGBAgASgLMhwuZ29vZ2xlLnByb3RvYnVmLlN0cmluZ1Zh",
          "bHVlEi8KCWFkZHJlc3NfMhgRIAEoCzIcLmdvb2dsZS5wcm90b2J1Zi5TdHJp",
          "bmdWYWx1ZRIqCgRjaXR5GBIgASgLMhwuZ29vZ2xlLnByb3RvYnVmLlN0cmlu",
          "Z1ZhbHVlEisKBXN0YXRlGBMgASgLMhwuZ29vZ2xlLnByb3RvYnVmLlN0cmlu",
          "Z1ZhbHVlEi0KB2NvdW50cnkYFCABKAsyHC5nb29nbGUucHJvdG9idWYuU3Ry",
          "aW5nVmFsdWUSLAoGcG9zdGFsGBUgASgLMhwuZ29vZ2xlLnByb3RvYnVmLlN0",
          "cmluZ1ZhbHVlEjAKCnZlbmRvcl91cmwYFiABKAsyHC5nb29nbGUucHJvdG9i",
          "dWYuU3RyaW5nVmFsdWUSNAoObWVzc2FnZV9zdHJpbmcYFyABKAsyHC5nb29n",
          "bGUucHJvdG9idWYuU3RyaW5nVmFsdWUSMgoMZXJyb3Jfc3RyaW5nGBggASgL",
          "MhwuZ29vZ2xlLnByb3RvYnVmLlN0cmluZ1ZhbHVlEhMKC2RlYnVnX2xldmVs",
          "GBkgASgFEjAKCmRlYnVnX2ZpbGUYGiABKAsyHC5nb29nbGUucHJvdG9idWYu",
          "U3RyaW5nVmFsdWUSEgoKZGVidWdfbW9kZRgbIAEoBRIXCg9kZWJ1Z19maWxl",
          "X3NpemUYHCABKAUSKQoDZmF4GB0gASgLMhwuZ29vZ2xlLnByb3RvYnVmLlN0",
          "cmluZ1ZhbHVlEi8KCXRlbGVwaG9uZRgeIAEoCzIcLmdvb2dsZS5wcm90b2J1",
          "Zi5TdHJpbmdWYWx1ZRIxCgtycDEyMTBfbmFtZRgfIAEoCzIcLmdvb2dsZS5w",
          "cm90b2J1Zi5TdHJpbmdWYWx1ZRIZChFpc19kb2lwX3N1cHBvcnRlZBggIAEo",
          "CCKhAgoZR2VuZXJpY1JwMTIxMFByb3RvY29sSW5mbxITCgtwcm90b2NvbF9J",
          "ZBgBIAEoBRI6ChRwcm90b2NvbF9kZXNjcmlwdGlvbhgCIAEoCzIcLmdvb2ds",
          "ZS5wcm90b2J1Zi5TdHJpbmdWYWx1ZRI0Cg5wcm90b2NvbF9zcGVlZBgDIAEo",
          "CzIcLmdvb2dsZS5wcm90b2J1Zi5TdHJpbmdWYWx1ZRI1Cg9wcm90b2NvbF9z",
          "dHJpbmcYBCABKAsyHC5nb29nbGUucHJvdG9idWYuU3RyaW5nVmFsdWUSNQoP",
          "cHJvdG9jb2xfcGFyYW1zGAUgASgLMhwuZ29vZ2xlLnByb3RvYnVmLlN0cmlu",
          "Z1ZhbHVlEg8KB2RldmljZXMYBiADKAUi5gIKF0dlbmVyaWNScDEyMTBEZXZp",
          "Y2VJbmZvEhEKCWRldmljZV9pZBgBIAEoBRI4ChJkZXZpY2VfZGVzY3JpcHRp",
          "b24YAiABKAsyHC5nb29nbGUucHJvdG9idWYuU3RyaW5nVmFsdWUSMQoLZGV2",
          "aWNlX25hbWUYAyABKAsyHC5nb29nbGUucHJvdG9idWYuU3RyaW5nVmFsdWUS",
          "MwoNZGV2aWNlX3BhcmFtcxgEIAEoCzIcLmdvb2dsZS5wcm90b2J1Zi5TdHJp",
          "bmdWYWx1ZRIaChJtdWx0aV9jYW5fY2hhbm5lbHMYBSABKAUSHAoUbXVsdGlf",
          "ajE5MzlfY2hhbm5lbHMYBiABKAUSHwoXbXVsdGlfaXNvMTU3NjVfY2hhbm5l",
          "bHMYByABKAUSHAoUbXVsdGlfSjIyODRfY2hhbm5lbHMYCCABKAUSHQoVbXVs",
          "dGlfaWVzY2FuX2NoYW5uZWxzGAkgASgFIr4RCgpWb2NvbTJJbmZvEisKDGFk",
          "YXB0ZXJfdHlwZRgBIAEoDjIVLmFkYXB0ZXJzLkFkYXB0ZXJUeXBlEjcKD2Nv",
          "bm5lY3Rpb25fdHlwZRgCIAEoDjIeLmFkYXB0ZXJzLlZvY29tMkNvbm5lY3Rp",
          "b25UeXBlEhEKCWRldmljZV9pZBgDIAEoBRIxCgtkZXZpY2VfbmFtZRgEIAEo",
          "CzIcLmdvb2dsZS5wcm90b2J1Zi5TdHJpbmdWYWx1ZRIsCg1kZXZpY2Vfc3Rh",
          "dHVzGAUgASgOMhUuYWRhcHRlcnMuVm9jb21TdGF0dXMSLAoOZGV2aWNlX3Zh",
          "cmlhbnQYBiABKA4yFC5hZGFwdGVycy5Wb2NvbTJUeXBlEjAKCmlwX2FkZHJl",
          "c3MYByABKAsyHC5nb29nbGUucHJvdG9idWYuU3RyaW5nVmFsdWUSNQoPcGFj",
          "a2FnZV92ZXJzaW9uGAggASgLMhwuZ29vZ2xlLnByb3RvYnVmLlN0cmluZ1Zh",
          "bHVlEjMKDXNlcmlhbF9udW1iZXIYCSABKAsyHC5nb29nbGUucHJvdG9idWYu",
          "U3RyaW5nVmFsdWUSMwoNcGFpcmVkX3Rlc3RlchgKIAEoCzIcLmdvb2dsZS5w",
          "cm90b2J1Zi5TdHJpbmdWYWx1ZRIxCgtwYWlyaW5nX2tleRgLIAEoCzIcLmdv",
          "b2dsZS5wcm90b2J1Zi5TdHJpbmdWYWx1ZRINCgVrbF8xNRgMIAEoCBINCgVr",
          "bF8zMBgNIAEoCBIvCglkYXRlX3RpbWUYDiABKAsyHC5nb29nbGUucHJvdG9i",
          "dWYuU3RyaW5nVmFsdWUSHAoUd2xhbl9zaWduYWxfc3RyZW5ndGgYDyABKAUS",
          "KwoFaXBfdjQYECABKAsyHC5nb29nbGUucHJvdG9idWYuU3RyaW5nVmFsdWUS",
          "KwoFaXBfdjYYESABKAsyHC5nb29nbGUucHJvdG9idWYuU3RyaW5nVmFsdWUS",
          "MgoMcGFja2FnZV9kYXRlGBIgASgLMhwuZ29vZ2xlLnByb3RvYnVmLlN0cmlu",
          "Z1ZhbHVlEjgKEnZlcnNpb25fYm9vdF9pbWFnZRgTIAEoCzIcLmdvb2dsZS5w",
          "cm90b2J1Zi5TdHJpbmdWYWx1ZRI3ChF2ZXJzaW9uX2FwcF9pbWFnZRgUIAEo",
          "CzIcLmdvb2dsZS5wcm90b2J1Zi5TdHJpbmdWYWx1ZRIaChJ1cGRhdGVfc3Rh",
          "dHVzX2Jvb3QYFSABKAgSGQoRdXBkYXRlX3N0YXR1c19hcHAYFiABKAgSGgoS",
          "Y3VycmVudF9pbWFnZV9ib290GBcgASgIEhkKEWN1cnJlbnRfaW1hZ2VfYXBw",
          "GBggASgIEi4KCHdsYW5fbWFjGBkgASgLMhwuZ29vZ2xlLnByb3RvYnVmLlN0",
          "cmluZ1ZhbHVlEjAKCmh3X3Zlcl9jcHUYGiABKAsyHC5nb29nbGUucHJvdG9i",
          "dWYuU3RyaW5nVmFsdWUSNAoOaHdfdmVyX3ZlaGljbGUYGyABKAsyHC5nb29n",
          "bGUucHJvdG9idWYuU3RyaW5nVmFsdWUSNAoOaHdfdmVyX3Byb2R1Y3QYHCAB",
          "KAsyHC5nb29nbGUucHJvdG9idWYuU3RyaW5nVmFsdWUSGAoQdXBkYXRlX2Zy",
          "ZXF1ZW5jeRgdIAEoBRINCgVvYmRfOBggIAEoBRIMCgR0ZW1wGCIgASgFEg4K",
          "BmtleV9vbhgjIAEoCBIRCglrX2xfMzBfb24YJCABKAgSEAoIZGlnX2luXzEY",
          "JSABKAUSEAoIZGlnX2luXzIYJiABKAUSEAoIZGlnX2luXzMYJyABKAUSCwoD",
          "ZW9sGCggASgFEhIKCmRvaXBfc3RhdGUYKSABKAUSKgoEdGltZRgqIAEoCzIc",
          "Lmdvb2dsZS5wcm90b2J1Zi5TdHJpbmdWYWx1ZRIuCghzZjJfdGltZRgrIAEo",
          "CzIcLmdvb2dsZS5wcm90b2J1Zi5TdHJpbmdWYWx1ZRIeChZpc19zbWFydF9j",
          "YWJsZV9wcmVzZW50GCwgASgIEkIKHHNtYXJ0X2NhYmxlX3NvZnR3YXJlX3Zl",
          "cnNpb24YLSABKAsyHC5nb29nbGUucHJvdG9idWYuU3RyaW5nVmFsdWUSQwod",
          "c21hcnRfY2FibGVfaGFyZHdhcmVfcmV2aXNpb24YLiABKAsyHC5nb29nbGUu",
          "cHJvdG9idWYuU3RyaW5nVmFsdWUSPwoZc21hcnRfY2FibGVfc2VyaWFsX251",
          "bWJlchgvIAEoCzIcLmdvb2dsZS5wcm90b2J1Zi5TdHJpbmdWYWx1ZRJBChtz",
          "bWFydF9jYWJsZV9wcm9kdWN0aW9uX2RhdGUYMCABKAsyHC5nb29nbGUucHJv",
          "dG9idWYuU3RyaW5nVmFsdWUSPQoXc21hcnRfY2FibGVfcGFydF9udW1iZXIY",
          "MSABKAsyHC5nb29nbGUucHJvdG9idWYuU3RyaW5nVmFsdWUSMQoLc2YyX3N3",
          "X2luZm8YMiABKAsyHC5nb29nbGUucHJvdG9idWYuU3RyaW5nVmFsdWUSMQoL",
          "c2YyX3ZlcnNpb24YMyABKAsyHC5nb29nbGUucHJvdG9idWYuU3RyaW5nVmFs",
          "dWUSQgoVYXV0aGVudGljYXRpb25fbWV0aG9kGDQgASgOMh4uYWRhcHRlcnMu",
          "QXV0aGVudGljYXRpb25NZXRob2RIAIgBARIyCgxmcGdhX3ZlcnNpb24YNSAB",
          "KAsyHC5nb29nbGUucHJvdG9idWYuU3RyaW5nVmFsdWUSKgoEc3NpZBg2IAEo",
          "CzIcLmdvb2dsZS5wcm90b2J1Zi5TdHJpbmdWYWx1ZRIWCg53bGFuX2F1dGhf",
          "dHlwZRg3IAEoBRIWCg53bGFuX2VuY3JfdHlwZRg4IAEoBRIZChFpc19kb2lw",
          "X3N1cHBvcnRlZBg5IAEoCBIQCghrbF8zMF9tVhg6IAEoBUIYChZfYXV0aGVu",
          "dGljYXRpb25fbWV0aG9kIvEBCghTb3ZkSW5mbxIrCgxhZGFwdGVyX3R5cGUY",
          "ASABKA4yFS5hZGFwdGVycy5BZGFwdGVyVHlwZRITCgtwaHlzaWNhbF9pZBgC",
          "IAEoCRISCgppcF9hZGRyZXNzGAMgASgJEjsKEnByb2R1Y3RfaWRlbnRpZmll",
          "chgEIAEoCzIaLnByb2R1Y3QuUHJvZHVjdElkZW50aWZpZXJIAIgBARISCgph",
          "Y2Nlc3NfdXJsGAUgASgJEgwKBFBvcnQYBiABKAUSGQoRaXNfZG9pcF9zdXBw",
          "b3J0ZWQYByABKAhCFQoTX3Byb2R1Y3RfaWRlbnRpZmllciosCgpWb2NvbTJU",
          "eXBlEgkKBVRPVUdIEAASCgoGRE9OR0xFEAESBwoDVEdXEAIqRgoUQXV0aGVu",
          "dGljYXRpb25NZXRob2QSCAoETk9ORRAAEgcKA1NTTBABEgkKBUJBU0lDEAIS",
          "EAoMU0VFRF9BTkRfS0VZEAMqNwoLQWRhcHRlclR5cGUSCgoGVk9DT00yEAAS",
          "EgoOR0VORVJJQ19SUDEyMTAQARIICgRTT1ZEEAIqPgoUVm9jb20yQ29ubmVj",
          "dGlvblR5cGUSCQoFSU5GUkEQABIGCgJBUBABEgoKBkRJUkVDVBACEgcKA1VT",
          "QhADKm0KC1ZvY29tU3RhdHVzEgsKB0JPT1RJTkcQABIICgRJRExFEAESCgoG",
          "VVBEQVRFEAISDQoJRElBR05PU0lTEAMSDAoIU0VMRkRJQUcQBBIRCg1BVVRI",
          "RU5USUNBVEVEEAUSCwoHVVBEQVRFMhAGQhWqAhJHZHNwLlByb2RDb20uUHJv",
          "dG9iBnByb3RvMw=="));
    // The dependency array supplies the well-known wrapper types and ProductReflection's
    // descriptor, against which FromGeneratedCode resolves imported type names. The
    // GeneratedClrTypeInfo then maps, by position, five top-level enums (Vocom2Type through
    // VocomStatus) and ten top-level messages, with no file-level extensions. Each message entry
    // gives its CLR type, static Parser, property names in field order and oneof names, then nulls
    // for nested enums, extensions and nested messages. Adapter and AdapterInfo each declare one
    // oneof, AdapterType and AdapterInfoType, so at most one of its fields is set at a time.
    // Vocom2Info and SovdInfo each declare a oneof named after one property, AuthenticationMethod
    // or ProductIdentifier.
    descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
        new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.WrappersReflection.Descriptor, global::Dordera.ProdCom.Proto.ProductReflection.Descriptor, },
        new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Dordera.ProdCom.Proto.Vocom2Type), typeof(global::Dordera.ProdCom.Proto.AuthenticationMethod), typeof(global::Dordera.ProdCom.Proto.AdapterType), typeof(global::Dordera.ProdCom.Proto.Vocom2ConnectionType), typeof(global::Dordera.ProdCom.Proto.VocomStatus), }, null, new pbr::GeneratedClrTypeInfo[] {
          new pbr::GeneratedClrTypeInfo(typeof(global::Dordera.ProdCom.Proto.Vocom2Adapter), global::Dordera.ProdCom.Proto.Vocom2Adapter.Parser, new[]{ "IpAddress", "Type", "AuthenticationMethod", "SerialNumber" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Dordera.ProdCom.Proto.GenericRp1210Adapter), global::Dordera.ProdCom.Proto.GenericRp1210Adapter.Parser, new[]{ "Name", "Description", "DeviceId", "Rp1210Name", "DllPath" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Dordera.ProdCom.Proto.SovdAdapter), global::Dordera.ProdCom.Proto.SovdAdapter.Parser, new[]{ "IpAddress", "AccessUrl" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Dordera.ProdCom.Proto.Adapter), global::Dordera.ProdCom.Proto.Adapter.Parser, new[]{ "Vocom2Adapter", "GenericRp1210Adapter", "SovdAdapter" }, new[]{ "AdapterType" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Dordera.ProdCom.Proto.AdapterInfo), global::Dordera.ProdCom.Proto.AdapterInfo.Parser, new[]{ "Vocom2Info", "Rp1210Info", "SovdInfo" }, new[]{ "AdapterInfoType" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Dordera.ProdCom.Proto.GenericRp1210Info), global::Dordera.ProdCom.Proto.GenericRp1210Info.Parser, new[]{ "Name", "Version", "AdapterType", "AutoDetectCapable", "NumberOfRtsCtsSessions", "CanFormatsSupported", "J1939Addresses", "CanAutoBaud", "J1708FormatsSupported", "Iso15765FormatsSupported", "ProtocolInfoList", "DeviceInfoList", "TimestampWeight", "DriverPath", "Rp1210", "Address1", "Address2", "City", "State", "Country", "Postal", "VendorUrl", "MessageString", "ErrorString", "DebugLevel", "DebugFile", "DebugMode", "DebugFileSize", "Fax", "Telephone", "Rp1210Name", "IsDoipSupported" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Dordera.ProdCom.Proto.GenericRp1210ProtocolInfo), global::Dordera.ProdCom.Proto.GenericRp1210ProtocolInfo.Parser, new[]{ "ProtocolId", "ProtocolDescription", "ProtocolSpeed", "ProtocolString", "ProtocolParams", "Devices" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Dordera.ProdCom.Proto.GenericRp1210DeviceInfo), global::Dordera.ProdCom.Proto.GenericRp1210DeviceInfo.Parser, new[]{ "DeviceId", "DeviceDescription", "DeviceName", "DeviceParams", "MultiCanChannels", "MultiJ1939Channels", "MultiIso15765Channels", "MultiJ2284Channels", "MultiIescanChannels" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Dordera.ProdCom.Proto.Vocom2Info), global::Dordera.ProdCom.Proto.Vocom2Info.Parser, new[]{ "AdapterType", "ConnectionType", "DeviceId", "DeviceName", "DeviceStatus", "DeviceVariant", "IpAddress", "PackageVersion", "SerialNumber", "PairedTester", "PairingKey", "Kl15", "Kl30", "DateTime", "WlanSignalStrength", "IpV4", "IpV6", "PackageDate", "VersionBootImage", "VersionAppImage", "UpdateStatusBoot", "UpdateStatusApp", "CurrentImageBoot", "CurrentImageApp", "WlanMac", "HwVerCpu", "HwVerVehicle", "HwVerProduct", "UpdateFrequency", "Obd8", "Temp", "KeyOn", "KL30On", "DigIn1", "DigIn2", "DigIn3", "Eol", "DoipState", "Time", "Sf2Time", "IsSmartCablePresent", "SmartCableSoftwareVersion", "SmartCableHardwareRevision", "SmartCableSerialNumber", "SmartCableProductionDate", "SmartCablePartNumber", "Sf2SwInfo", "Sf2Version", "AuthenticationMethod", "FpgaVersion", "Ssid", "WlanAuthType", "WlanEncrType", "IsDoipSupported", "Kl30MV" }, new[]{ "AuthenticationMethod" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Dordera.ProdCom.Proto.SovdInfo), global::Dordera.ProdCom.Proto.SovdInfo.Parser, new[]{ "AdapterType", "PhysicalId", "IpAddress", "ProductIdentifier", "AccessUrl", "Port", "IsDoipSupported" }, new[]{ "ProductIdentifier" }, null, null, null),
        }));
  }
  #endregion

}
}
#endregion Designer generated code
