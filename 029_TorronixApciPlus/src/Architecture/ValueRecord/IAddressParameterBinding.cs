namespace Torronix.ApciPlus.Architecture.ValueRecord;

/// <summary>
/// An interface to to access memory
/// </summary>
public interface IAddressParameterBinding : ICloneable
{
    /// <summary>
    /// Gets the memory range
    /// </summary>
    IMemoryRange MemoryRange { get; }

    /// <summary>
    /// Gets a value indicating if the value is stored as big endian or little endian
    /// </summary>
    bool IsBigEndian { get; }

    /// <summary>
    /// Gets the alignment for two byte values
    /// </summary>
    int Alignment2 { get; }

    /// <summary>
    /// Gets the alignment for four byte values
    /// </summary>
    int Alignment4 { get; }

    /// <summary>
    /// Gets the alignment for eight byte values
    /// </summary>
    int Alignment8 { get; }

    /// <summary>
    /// Gets the alignment for struct values
    /// </summary>
    int StructAlignment { get; }

    /// <summary>
    /// Gets the access level
    /// </summary>
    byte AccessLevel { get; }
}
