/*
 * Settable PID scaling and limit record implementing IPidStruct; every field is a plain number
 * with no checks, and equality comes from ValueObjectBase.
 */
using ProdComOnline.Types.Infrastructure;

namespace ProdComOnline.Types.Domain.Parameter;

public class PidStruct : ValueObjectBase<PidStruct, IPidStruct>, IPidStruct
{
  public ushort PidNumber { get; set; }

  public byte NumberOfDecimals { get; set; }

  public byte Invert { get; set; }

  public float PreOffset { get; set; }

  public float Offset { get; set; }

  public float Resolution { get; set; }

  public byte Signed { get; set; }

  public int TransmissionUpdatePeriod { get; set; }

  public double Min { get; set; }

  public double Max { get; set; }

  /// <summary>
  /// Format is a raw byte here, not the FormatType enum.
  /// </summary>
  public byte Format { get; set; }

  public int Mask { get; set; }

  /// <summary>
  /// Priority exists only on the PID record; PpidStruct has no such field.
  /// </summary>
  public byte Priority { get; set; }

  public byte UnitCode { get; set; }

  public byte QuantityCode { get; set; }
}
