/*
 * A memory location as an identifier byte, an area byte and a 32-bit address, and a range that
 * adds an unsigned Size to such a location.
 */
namespace ProdComOnline.Types.Domain.Parameter;

public interface IMemoryAddress : IEquatable<IMemoryAddress>
{
  byte MemoryIdentifier { get; }

  byte AreaId { get; }

  uint Address { get; }
}

public interface IMemoryRange : IEquatable<IMemoryRange>
{
  IMemoryAddress MemoryAddress { get; }

  uint Size { get; }
}
