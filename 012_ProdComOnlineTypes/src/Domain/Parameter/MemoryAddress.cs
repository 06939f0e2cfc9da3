/*
 * Identifies a memory location by a memory identifier byte, an area id byte and a 32-bit unsigned
 * address.
 */
namespace ProdComOnline.Types.Domain.Parameter
{
  using System;

  using ProdComOnline.Types.Infrastructure;

  public class MemoryAddress : ValueObjectBase<MemoryAddress, IMemoryAddress>, IMemoryAddress, IEquatable<IMemoryAddress>
  {
    public byte MemoryIdentifier
    {
      get;
      set;
    }

    public byte AreaId
    {
      get;
      set;
    }

    public uint Address
    {
      get;
      set;
    }
  }
}
