using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Represents a range of parameter codes which are part of a group of bytes in a parameter.
/// </summary>
[ExcludeFromCodeCoverage]
public class ParameterStruct : IParameterStruct
{
    /// <inheritdoc />
    public double DMin { get; set; }

    /// <inheritdoc />
    public double DMax { get; set; }

    /// <inheritdoc />
    public string SzMinParameterCode { get; set; }

    /// <inheritdoc />
    public string SzMaxParameterCode { get; set; }

    /// <inheritdoc />
    public int NMask { get; set; }

    /// <inheritdoc />
    public byte BFormat { get; set; }

    /// <inheritdoc />
    public byte BLevel { get; set; }

    /// <inheritdoc />
    public byte BDataSize { get; set; }

    /// <inheritdoc />
    public byte BEditLevel { get; set; }

    /// <inheritdoc />
    public string SzXAxisParameterCode { get; set; }

    /// <inheritdoc />
    public string SzYAxisParameterCode { get; set; }

    /// <inheritdoc />
    public short SXAxisNumberOfData { get; set; }

    /// <inheritdoc />
    public short SYAxisNumberOfData { get; set; }

    /// <inheritdoc />
    public byte BUnitCode { get; set; }

    /// <inheritdoc />
    public byte BQuantityCode { get; set; }

    /// <inheritdoc />
    public int NEnumCode { get; set; }

    /// <inheritdoc />
    public byte BAreaNumber { get; set; }

    /// <inheritdoc />
    public byte BNumberOfDecimals { get; set; }

    /// <inheritdoc />
    public byte[] BBuffer { get; set; }
}
