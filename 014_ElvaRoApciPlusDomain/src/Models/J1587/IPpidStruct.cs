/*
 * Describes a PPID with the same fields as a PID struct, except that it has no priority.
 */
namespace ElvaRo.ApciPlus.Domain.Models.J1587;

public interface IPpidStruct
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
