using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Data.Entities;

/// <summary>
/// Binding of one parameter to one main software, as DataTransformation.CreateBindingResults builds
/// it from an MswToParameter row: read and write access come from the row's request and update
/// methods; the address and DID parts are each optional.
/// </summary>
internal class ParameterBinding(string parameterCode, string msw, ParameterAccessType requestMethods, ParameterAccessType updateMethods,
    IAddressParameterBinding? addressBinding, IDIDParameterBinding? didBinding, ParameterAccessType preferredReadAccess, string displayCondition,
    Dictionary<string, List<string>> supportedEnumValues, List<NodeName> nodeTypesAndNodePositions, NodeName? nodeName) : IParameterBinding
{
    public ParameterAccessType ReadAccessTypes { get; } = requestMethods;

    public ParameterAccessType WriteAccessTypes { get; } = updateMethods;

    /// <summary>
    /// The preferred access when the binding can be read that way, else the access it can be read by.
    /// </summary>
    public ParameterAccessType CurrentReadAccessType { get; } =
        (requestMethods & preferredReadAccess) != 0 ? preferredReadAccess
        : (requestMethods & ParameterAccessType.AddressParameter) != 0 ? ParameterAccessType.AddressParameter
        : requestMethods & ParameterAccessType.DIDParameter;

    public string ParameterCode { get; } = parameterCode;

    public string Msw { get; } = msw;

    public string DisplayCondition { get; set; } = displayCondition;

    public Dictionary<string, List<string>> SupportedEnumValues { get; } = supportedEnumValues;

    public List<NodeName> NodeTypesAndNodePositions { get; } = nodeTypesAndNodePositions;

    public NodeName? NodeName { get; } = nodeName;

    public IAddressParameterBinding GetAddressBinding() => addressBinding!;

    public IDIDParameterBinding GetDIDBinding() => didBinding!;

    public bool Equals(IParameterBinding? other) => other != null && other.ParameterCode == ParameterCode && other.Msw == Msw;

    public object Clone() => new ParameterBinding(ParameterCode, Msw, ReadAccessTypes, WriteAccessTypes, addressBinding, didBinding,
        preferredReadAccess, DisplayCondition, SupportedEnumValues, NodeTypesAndNodePositions, NodeName);
}

/// <summary>
/// Address part of a parameter binding: the memory range and the owning main software's byte order
/// and alignments.
/// </summary>
internal class AddressParameterBinding(IMemoryRange memoryRange, bool isBigEndian, int alignment2, int alignment4, int alignment8, int structAlignment, byte accessLevel) : IAddressParameterBinding
{
    public IMemoryRange MemoryRange { get; } = memoryRange;
    public bool IsBigEndian { get; } = isBigEndian;
    public int Alignment2 { get; } = alignment2;
    public int Alignment4 { get; } = alignment4;
    public int Alignment8 { get; } = alignment8;
    public int StructAlignment { get; } = structAlignment;
    public byte AccessLevel { get; } = accessLevel;

    public object Clone() => new AddressParameterBinding(MemoryRange, IsBigEndian, Alignment2, Alignment4, Alignment8, StructAlignment, AccessLevel);
}

/// <summary>
/// DID part of a parameter binding.
/// </summary>
internal class DIDParameterBinding(ushort dataIdentifier, bool isBigEndian, byte readAccessLevel, byte readWriteAccessLevel, uint didDataSize) : IDIDParameterBinding
{
    public ushort DataIdentifier { get; } = dataIdentifier;
    public bool IsBigEndian { get; } = isBigEndian;
    public byte ReadAccessLevel { get; } = readAccessLevel;
    public byte ReadWriteAccessLevel { get; } = readWriteAccessLevel;
    public uint DidDataSize { get; } = didDataSize;

    public object Clone() => new DIDParameterBinding(DataIdentifier, IsBigEndian, ReadAccessLevel, ReadWriteAccessLevel, DidDataSize);
}
