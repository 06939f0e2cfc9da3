/*
 * J1587 contracts: full parameter metadata, covering scaling, limits, format, data size, edit
 * level, groups and filters, and a per-MID binding that places a parameter code at an address and
 * area.
 */
using ProdComOnline.Types.Infrastructure;

namespace ProdComOnline.Types.Domain.Parameter
{
  public interface IJ1587ParameterMetadata : IEquatable<IJ1587ParameterMetadata>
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
    /// Format and EditLevel are byte-backed enums, so each takes one byte like the neighbouring raw
    /// byte fields.
    /// </summary>
    FormatType Format { get; }

    byte DataSize { get; }

    EditLevelType EditLevel { get; }

    byte Signed { get; }

    string XAxisParameterCode { get; }

    string YAxisParameterCode { get; }

    /// <summary>
    /// Axis sizes are signed 16-bit, so the type allows at most 32767 entries per axis.
    /// </summary>
    short XAxisNumberOfData { get; }

    short YAxisNumberOfData { get; }

    int Checksum { get; }

    IReadOnlyList<uint> Groups { get; }

    IReadOnlyList<IFilter> Filters { get; }
  }

  /// <summary>
  /// Binds a parameter code to a MID number, an int address and a byte area number, with an
  /// optional display condition.
  /// </summary>
  public interface IJ1587MidParameterBinding : IEquatable<IJ1587MidParameterBinding>
  {
    byte MidNumber { get; }

    string ParameterCode { get; }

    int Address { get; }

    byte AreaNumber { get; }

    string? DisplayCondition { get; }
  }
}
