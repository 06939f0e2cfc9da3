/*
 * Describes a parameter read from memory: its range, byte order, per-size alignments, struct
 * alignment and access level.
 */
namespace ElvaRo.ApciPlus.Domain.Models.Iso15765;

public interface IAddressParameterBinding
{
    IMemoryRange MemoryRange { get; }

    bool IsBigEndian { get; }

    int Alignment2 { get; }

    int Alignment4 { get; }

    int Alignment8 { get; }

    int StructAlignment { get; }

    byte AccessLevel { get; }
}
