/*
 * Describes a memory range as a start address plus a uint size.
 */
namespace ElvaRo.ApciPlus.Domain.Models.Iso15765;

public interface IMemoryRange
{
    IMemoryAddress MemoryAddress { get; }

    uint Size { get; }
}
