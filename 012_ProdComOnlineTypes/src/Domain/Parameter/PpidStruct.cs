/*
 * Settable PPID record implementing IPpidStruct, with the same scaling and limit fields as
 * PidStruct except Priority; equality comes from ValueObjectBase.
 */
using ProdComOnline.Types.Infrastructure;

namespace ProdComOnline.Types.Domain.Parameter;

public class PpidStruct : ValueObjectBase<PpidStruct, IPpidStruct>, IPpidStruct
{
  public ushort PpidNumber { get; set; }

  public byte NumberOfDecimals { get; set; }

  public byte Invert { get; set; }

  public float PreOffset { get; set; }

  public float Offset { get; set; }

  public float Resolution { get; set; }

  public byte Signed { get; set; }

  public int TransmissionUpdatePeriod { get; set; }

  /// <summary>
  /// Min and Max are doubles, wider than the float scaling fields above.
  /// </summary>
  public double Min { get; set; }

  public double Max { get; set; }

  public byte Format { get; set; }

  public int Mask { get; set; }

  public byte UnitCode { get; set; }

  public byte QuantityCode { get; set; }
}
