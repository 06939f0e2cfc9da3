/*
 * Locates memory by a memory identifier, an area id and a uint address.
 */
namespace ElvaRo.ApciPlus.Domain.Models.Iso15765;

public interface IMemoryAddress
{
    byte MemoryIdentifier { get; }

    byte AreaId { get; }

    uint Address { get; }
}
