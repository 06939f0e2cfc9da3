/*
 * Read-only contracts for PID and PPID scaling records; they share the scaling, limit, format,
 * mask, unit and quantity members, differ in the name of the number, and only IPidStruct has
 * Priority.
 */
using ProdComOnline.Types.Infrastructure;

namespace ProdComOnline.Types.Domain.Parameter;

public interface IPidStruct : IEquatable<IPidStruct>
{
  /// <summary>
  /// PID numbers are unsigned 16-bit values, from 0 to 65535.
  /// </summary>
  ushort PidNumber { get; }

  byte NumberOfDecimals { get; }

  byte Invert { get; }

  float PreOffset { get; }

  float Offset { get; }

  float Resolution { get; }

  byte Signed { get; }

  int TransmissionUpdatePeriod { get; }

  double Min { get; }

  double Max { get; }

  byte Format { get; }

  int Mask { get; }

  byte Priority { get; }

  byte UnitCode { get; }

  byte QuantityCode { get; }
}

/// <summary>
/// Same members as IPidStruct, but keyed by PpidNumber and without Priority.
/// </summary>
public interface IPpidStruct : IEquatable<IPpidStruct>
{
  ushort PpidNumber { get; }

  byte NumberOfDecimals { get; }

  byte Invert { get; }

  float PreOffset { get; }

  float Offset { get; }

  float Resolution { get; }

  byte Signed { get; }

  int TransmissionUpdatePeriod { get; }

  double Min { get; }

  double Max { get; }

  byte Format { get; }

  int Mask { get; }

  byte UnitCode { get; }

  byte QuantityCode { get; }
}
