using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Represents the information needed when packaging a PID for byte by byte comparison.
/// </summary>
[ExcludeFromCodeCoverage]
public class PidStruct : IPidStruct
{
    /// <inheritdoc />
    public short SPidNumber { get; set; }

    /// <inheritdoc />
    public byte BNumberOfDecimals { get; set; }

    /// <inheritdoc />
    public byte BInvert { get; set; }

    /// <inheritdoc />
    public float SPreOffset { get; set; }

    /// <inheritdoc />
    public float SOffset { get; set; }

    /// <inheritdoc />
    public float SResolution { get; set; }

    /// <inheritdoc />
    public byte BSigned { get; set; }

    /// <inheritdoc />
    public int NTransmissionUpdatePeriod { get; set; }

    /// <inheritdoc />
    public double DMin { get; set; }

    /// <inheritdoc />
    public double DMax { get; set; }

    /// <inheritdoc />
    public byte BFormat { get; set; }

    /// <inheritdoc />
    public int NMask { get; set; }

    /// <inheritdoc />
    public byte BPriority { get; set; }

    /// <inheritdoc />
    public byte BUnitCode { get; set; }

    /// <inheritdoc />
    public byte BQuantityCode { get; set; }
}
