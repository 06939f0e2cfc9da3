/*
 * Holds a parameter's raw layout: its limits, mask, format and edit level bytes, axes, unit,
 * quantity, enum code, area, decimals and a byte buffer. Format and EditLevel are raw bytes here,
 * unlike the enum-typed fields in IParameterMetadata.
 */
namespace ElvaRo.ApciPlus.Domain.Models.J1587;

public interface IParameterStruct
{
    double Min { get; }

    double Max { get; }

    string MinParameterCode { get; }

    string MaxParameterCode { get; }

    int Mask { get; }

    byte Format { get; }

    byte Level { get; }

    byte DataSize { get; }

    byte EditLevel { get; }

    string XAxisParameterCode { get; }

    string YAxisParameterCode { get; }

    short XAxisNumberOfData { get; }

    short YAxisNumberOfData { get; }

    byte UnitCode { get; }

    byte QuantityCode { get; }

    int EnumCode { get; }

    byte AreaNumber { get; }

    byte NumberOfDecimals { get; }

    byte[] Buffer { get; }
}
