/*
 * Describes a PID by its number and scaling, with sign, update period, limits, format, mask,
 * priority, unit and quantity.
 */
namespace ElvaRo.ApciPlus.Domain.Models.J1587;

public interface IPidStruct
{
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
