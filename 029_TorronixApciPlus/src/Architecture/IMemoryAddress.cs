/*
 * A memory address is made of identifier, area and address; a cloneable range adds a size.
 */
namespace Torronix.ApciPlus.Architecture;

public interface IMemoryAddress
{
	byte MemoryIdentifier { get; }
	byte AreaId { get; }
	uint Address { get; }
}

public interface IMemoryRange : ICloneable
{
	IMemoryAddress MemoryAddress { get; }
	uint Size { get; }
}
