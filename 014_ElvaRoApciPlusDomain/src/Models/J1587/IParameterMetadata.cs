/*
 * Describes a J1587 parameter's metadata: its scaling, limits, format, size, edit level, sign,
 * axes, checksum, groups and filters. Format and EditLevel here are typed enums, while the struct
 * interfaces carry the same fields as raw bytes.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlus.Domain.Models.J1587;

public interface IParameterMetadata
{
    string ParameterCode { get; }

    byte Level { get; }

    int Mask { get; }

    byte NumberOfDecimals { get; }

    byte Invert { get; }

    int EnumCode { get; }

    byte QuantityCode { get; }

    byte UnitCode { get; }

    float PreOffset { get; }

    float Resolution { get; }

    float Offset { get; }

    double Min { get; }

    double Max { get; }

    string MinParameterCode { get; }

    string MaxParameterCode { get; }

    /// <summary>
    /// Typed as FormatType, where IParameterStruct and the PID structs hold a plain byte.
    /// </summary>
    FormatType Format { get; }

    byte DataSize { get; }

    /// <summary>
    /// Typed as EditLevelType, where IParameterStruct holds a plain byte.
    /// </summary>
    EditLevelType EditLevel { get; }

    byte Signed { get; }

    string XAxisParameterCode { get; }

    string YAxisParameterCode { get; }

    short XAxisNumberOfData { get; }

    short YAxisNumberOfData { get; }

    int Checksum { get; }

    IReadOnlyList<uint> Groups { get; }

    IReadOnlyList<IFilter> Filters { get; }
}
